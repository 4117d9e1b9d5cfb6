namespace NortaVio.DSS.MonitoringTool.Service
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Результаты тестов
    /// </summary>
    [DataContract]
    public class RemoteTestsResultContract
    {
        /// <summary>
        /// Имя службы DSS
        /// </summary>
        [DataMember(Order = 0)]
        public string DssName { get; set; }

        /// <summary>
        /// Результаты выполнения тестов
        /// </summary>
        [DataMember(Order = 1)]
        public List<string> TestResults { get; set; }

        /// <summary>
        /// [Опционально] Список построчных записей ошибок выполнения тестов
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> TestErrors { get; set; }
    }
}
