/*
 * Carries a license parse outcome: an error flag, the license view model, and the collected error
 * or note messages.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.License
{
    public class ParseLicenseResult
    {
        public bool IsError { get; set; }

        public LicenseModel LicsenseModel { get; set; } = new LicenseModel();

        public List<string> AdditionalInfos { get; } = new List<string>();
    }
}
