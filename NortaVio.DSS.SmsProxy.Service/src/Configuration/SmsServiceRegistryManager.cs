using NortaVio.DSS.Common.Utils.RegistryManagers;

namespace NortaVio.DSS.SmsProxy.Service.Configuration
{
    public class SmsServiceRegistryManager : DssRegistryManager
    {
        /// <summary>
        /// Возвращает тип приложения DSS, которому принадлежит данный менеджер
        /// </summary>
        public override DssApplicationType ApplicationType
        {
            get { return DssApplicationType.SmsProxyService; }
            // The setter ignores assignments so the application type always stays SmsProxyService.
            set { }
        }

        /// <summary>
        /// Nothing is loaded or saved here, so no registry values specific to this service are read
        /// or written.
        /// </summary>
        protected override void InitInternal()
        {
            //not used
        }

        protected override void SaveInternal()
        {
            //not used
        }

        /// <summary>
        /// Проверяет параметры менеджера
        /// </summary>
        public override void Validate(bool validateOnyValues)
        {
        }
    }
}
