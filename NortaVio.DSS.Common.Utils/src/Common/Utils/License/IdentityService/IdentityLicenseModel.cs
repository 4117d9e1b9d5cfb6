/*
 * Holds the display form of an identity license, with counts and periods kept as strings. It can
 * recompute the remaining activations and incidents from a license and the current assigned user
 * count, and adds its own labelled fields to the base dictionary.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.License.IdentityService
{
    public class IdentityLicenseModel : LicenseModel
    {
        public string AvailableActivationsCount { get; set; }

        public string AvailableIncidentsCount { get; set; }

        public string SubscriptionPeriod { get; set; }

        public IdentityMethodDisplayName LicenseeMethod { get; set; }
        
        public string LicenseDescription { get; set; }

        public string LicenseGroupId { get; set; }

        public bool SignServerAlsoLicensed { get; set; }

        /// <summary>
        /// E.g. a non-time-limited license with MaxUsersNumber 10, 3 assigned users and
        /// IncidentsCounter 0 gives "7" activations and "1" incident. With 0 or fewer assigned
        /// users the full maximum is shown. No lower bound is applied to either value.
        /// </summary>
        public void UpdateAvailableActivationsCount(IdentityLicenseInfo license, int assignedUsersCount)
        {
            AvailableActivationsCount = (assignedUsersCount > 0 ? (license.MaxUsersNumber - assignedUsersCount) : license.MaxUsersNumber).ToString();
            AvailableIncidentsCount = (license.GetMaxAvailableIncidentsCount() - license.IncidentsCounter).ToString("F0");
        }

        public override string ToString()
        {
            return SerialNumber;
        }

        /// <summary>
        /// Appends identity-specific entries to the base dictionary; Add throws if the base already
        /// used any of these keys.
        /// </summary>
        public override Dictionary<string, string> ToDictionary()
        {
            var result = base.ToDictionary();
            result.Add("Подтип лицензии", LicenseeMethod.ToString());
            result.Add("Описание подтипа лицензии", LicenseDescription);
            result.Add("Период подписки", SubscriptionPeriod);
            result.Add("Осталось использований", AvailableActivationsCount);
            result.Add("Осталось нештатных ситуаций", AvailableIncidentsCount);
            result.Add("Распространяется на Сервис Подписи", SignServerAlsoLicensed ? "Да" : "Нет");
            return result;
        }
    }
}
