using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Командлеты, производящие модификацию данных в БД
    /// </summary>
    public abstract class ModifyNortaVioviderBaseCmd : NortaVioviderBaseCmd
    {
        /// <summary>
        /// Идентификатор КП
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор криптопровайдера", ParameterSetName = "ObjectNameOrIdParamSet")]
        public Guid ID { get; set; }

        /// <summary>
        /// Входной объект криптопровайдера
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Объект криптопровайдера из конвейера", ValueFromPipeline = true, ParameterSetName = "InputObjectParamSet")]
        [ValidateNotNull]
        public NortaVio.DSS.PowerShell.Common.Objects.NortaViovider TargetObject { get; set; }

        /// <summary>
        /// Обработка команды
        /// </summary>
        protected sealed override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "ObjectNameOrIdParamSet":
                    {
                        break;
                    }
                case "InputObjectParamSet":
                    {
                        // In pipeline mode the ID is copied from the input object, so the rest of
                        // the method works only with ID.
                        ID = TargetObject.ID;
                        break;
                    }
                default:
                    {
                        // Если мы сюда попали - значит произошла какая - то ошибка, что мы вообще сюда зашли - по тому - что не смогли распознать набор параметров.
                        throw new InvalidOperationException("Набор параметров " + ParameterSetName + " не поддерживается. " + 
                            "Укажите идентификатор криптопровайдера или передайте объект криптопровайдера через конвейер.");
                    }
            }

            // Every derived command gets a provider that exists at this point. An unknown ID fails
            // before any change is made.
            if (NortaVioviderManager.NortaVioviderDescriptions.Any(x => x.ID == ID) == false)
            {
                throw new ArgumentException(string.Format("Не найден криптопровайдера с идентификатором {0}", ID));
            }

            // Данный метод - точно так же, как и в реализации сайта - инвазивно меняет БД.
            // Вариант без риска работы с БД - с помощью доменных объектов не рассматривается в качестве варианта.
            var cpResult = ProcessNortaViovider(NortaVioviderManager[ID]);
            WriteObject(cpResult);
        }

        /// <summary>
        /// Производит обработку КП
        /// </summary>
        protected abstract NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ProcessNortaViovider(NortaVioviderDescription cpDesc);
    }
}
