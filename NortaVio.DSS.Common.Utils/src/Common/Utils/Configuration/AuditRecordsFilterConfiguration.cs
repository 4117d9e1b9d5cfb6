/*
 * Holds the audit-record filter settings as a data contract whose two members are both required
 * when deserialized, with SetDefaultValues filling in a record count and a fixed list of operation
 * codes.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Настройки фильтрации записей аудита.
    /// </summary>
    [DataContract]
    public class AuditRecordsFilterConfiguration : IConfigurationObject
    {
        /// <summary>
        /// Количество записей.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int RecordsCount { get; set; }

        /// <summary>
        /// Выводимые коды операций.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int[] DisplayedCodes { get; set; }

        /// <summary>
        /// Performs no checks, so any count or code array passes whatever validateExisting is.
        /// </summary>
        public void Validate(bool validateExisting)
        {
        }

        public void SetDefaultValues()
        {
            RecordsCount = 3;
            DisplayedCodes = new int[] { 34, 37, 62, 93 };
        }
    }
}
