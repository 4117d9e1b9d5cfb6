namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Запрос на выпуск ключа
    /// </summary>
    [DataContract]
    public class MyDssKInitRequest
    {
        /// <summary>
        /// MSISDN выпускаемого ключа
        /// </summary>
        [DataMember]
        public string Msisdn { get; set; }

        /// <summary>
        /// Email выпускаемого ключа
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Идентификатор системной учетной записи
        /// </summary>
        [DataMember]
        public string SystemId { get; set; }
    }
}
