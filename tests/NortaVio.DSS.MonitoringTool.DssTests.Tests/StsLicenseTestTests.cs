/*
 * Checks that an identity-service instance whose Licenses table is empty fails StsLicenseTest for
 * type SimAuthLicense, with the single exception carrying the "лицензия не установлена" text.
 */
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using Xunit;

namespace NortaVio.DSS.MonitoringTool.DssTests.Tests
{
    [Collection("DSS install")]
    public class StsLicenseTestTests
    {
        private readonly DssInstall install;

        public StsLicenseTestTests(DssInstall install)
        {
            this.install = install;
        }

        [Fact]
        public void AnIdentityServiceWithoutLicencesFailsTheCheck()
        {
            install.AddInstance(DssApplicationType.Sts, "STS-licences", new { Licenses = new object[0] });

            var result = ClientSecretTestTests.Run(new Dictionary<string, string> { { "StsDisplayName", "STS-licences" } },
                ClientSecretTestTests.Check("StsLicenseTest", "delta", "5", "scale", "Дни", "type", "SimAuthLicense")).Single();

            Assert.False(result.GetResult().Completed);
            Assert.Contains("лицензия не установлена", Assert.Single(result.GetExceptions()).Message);
        }
    }
}
