/*
 * Checks license serial parsing. A well-formed serial still yields its product type and a
 * dash-free serial number when verification fails. Malformed serials are refused before the
 * checksum, and the blacklist matches a serial whatever its letter case.
 */
using NortaVio.DSS.Common.Utils.License;
using NortaVio.DSS.Common.Utils.License.SignatureServer;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class LicenseTests
    {
        private const string Serial = "D5208-U1000-00EQW-29YHP-PQ5TH";

        [Fact]
        public void SerialIsParsedAndRefusedByItsChecksum()
        {
            Assert.False(SignServerLicenseInfo.TryParseAndVerifyLicense(Serial, "Организация", out var info));
            Assert.Equal(ProductType.MainServer, info.ProductType);
            // Parsing removes the dashes, so five groups of five characters become one string of
            // 25.
            Assert.Equal("D5208U100000EQW29YHPPQ5TH", info.SerialNumber);
            Assert.True(info.State.StateHasFlag(LicenseState.NotVerified));
            Assert.Contains("0x1005", info.GetAdditionalInfo());

            // The model helper runs the same parse, reports the failure through IsError and still
            // exposes the serial number.
            var model = LicenseInfoUtils.GetLicenseInfoModel(Serial, "Организация");
            Assert.True(model.IsError);
            Assert.Equal(info.SerialNumber, model.LicsenseModel.SerialNumber);
        }

        [Theory]
        [InlineData("ZZ208-U1000-00EQW-29YHP-PQ5TH")]
        [InlineData("D5208-U1000")]
        [InlineData("")]
        public void MalformedSerialsAreRefusedBeforeTheChecksum(string serial)
        {
            Assert.False(SignServerLicenseInfo.TryParseAndVerifyLicense(serial, "Org", out var info));
            Assert.False(info.State.StateHasFlag(LicenseState.Verified));
            Assert.NotEmpty(info.AdditionalInfo);
        }

        [Fact]
        public void BlacklistedSerialIsRejectedWhateverItsSpelling()
        {
            // The lower-cased serial must still parse far enough for the blacklist check to
            // recognise it.
            SignServerLicenseInfo.TryParseAndVerifyLicense(Serial.ToLower(), "Org", out var info);
            Assert.Throws<LicenseException>(() => LicenseBlackList.CheckLicense(info));
        }
    }
}
