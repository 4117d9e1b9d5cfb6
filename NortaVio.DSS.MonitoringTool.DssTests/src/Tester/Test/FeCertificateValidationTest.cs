/*
 * Validates the certificates the DSS web frontend depends on: the TLS server certificate through
 * the base class, the frontend's own service certificate, and the certificate of each enabled
 * trusted claims provider. Flags from the base class choose which checks run. Each check returns a
 * bool that is ANDed into the result with the call written first, so every enabled check still
 * runs after an earlier one fails. Hard problems, such as a missing or invalid certificate or an
 * ended private-key period, are recorded and fail the test. Expiry within WarningDelta is raised
 * as a WarningException, which is recorded but still counts as a pass.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.WIF;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.Web.Frontend.Configuration;
using NortaVio.DSS.Web.Frontend.Managers;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class FeCertificateValidationTest : CertificateValidationBase
    {
        readonly string displayName = "Проверка сертификатов Веб-интерфейса DSS";
        readonly string friendlyDescription = Resources.FeCertificatesTestDescription;

        /// <summary>
        /// Label of the first specific-certificate slot; Test uses only TestSpecificCertificate1,
        /// and the second slot's description is empty.
        /// </summary>
        private readonly string SPECIFIC_CERT_TEST_DESCRIPTION = "Проверка сертификатов доверенных издателей";
        #region Конструкторы
        public FeCertificateValidationTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
        }

        public FeCertificateValidationTest()
        {
        }
        #endregion Конструкторы

        #region Реализация JobTester
        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.MonitoringDssDependent;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Skd;
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        public override string GetFirstSpecificCertificateDisplayDescription()
        {
            return SPECIFIC_CERT_TEST_DESCRIPTION;
        }

        public override string GetSecondtSpecificCertificateDisplayDescription()
        {
            return string.Empty;
        }

        /// <summary>
        /// Тест сертификатов Веб-интерфейса
        /// </summary>
        public override void Test()
        {
            // Starts true and can only be lowered. For example, if the TLS check returns false,
            // the service check still runs, and the final result is false whatever it returns.
            bool testResult = true;

            try
            {
                // проверка сертификата Dss TLS сервера
                if (TestTlsCertificate)
                {
                    testResult = ValidateServerTlsCertificate() && testResult;
                }

                // FrontendDisplayName selects the frontend application; both frontend checks reuse
                // it together with siteId.
                string feApplicationName = ContainerSettings.ContainerParams.GetStringValue("FrontendDisplayName");
                if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out string siteId))
                {
                    siteId = "1"; // дефолтный id для IIS
                }

                // тест сертификата Конечного сервиса
                if (TestServiceCertificate)
                {
                    testResult = ValidateFrontendCertificate(siteId, feApplicationName) && testResult;
                }

                // тест сертификатов Издателей
                if (TestSpecificCertificate1)
                {
                    // Unlike the service check, this one can throw when the frontend configuration
                    // fails to load; the catch below handles that.
                    testResult = ValidateClaimsProviderCertificates(siteId, feApplicationName) && testResult;
                }
            }
            catch (Exception ex)
            {
                // Wraps the original exception as the inner one and marks the whole test failed.
                ExceptionList.Add(new InvalidOperationException(string.Format(Resources.ServiceCertificatesValidationLogError, ex.Message), ex));
                testResult = false;
            }

            Result.Completed = testResult;
        }

        /// <summary>
        /// Nothing to prepare; every check reads its data inside Test.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// Reads the service certificate thumbprint from the frontend configuration, finds it in
        /// LocalMachine\My, then checks it in order: chain validation, private-key period now,
        /// validity at now plus WarningDelta, and private-key period at that date. The first
        /// failing step throws. Hard errors are checked before warnings, so a certificate that
        /// fails both reports only the error. A hard error returns false, and a warning returns
        /// true.
        /// </summary>
        protected bool ValidateFrontendCertificate(string siteId, string feApplicationName)
        {
            try
            {
                string feCertificateThumbprint;
                var feRegManager = new FrontendRegistryManager();
                feRegManager.Init(siteId, feApplicationName, false);
                var feConfigManager = new FrontendConfigurationManager(feRegManager.SiteId, feRegManager.ApplicationName, false);
                if (feConfigManager.LoadConfiguration())
                {
                    feCertificateThumbprint = feConfigManager.ServiceCertificate;
                }
                else
                {
                    // The message carries only the first configuration error.
                    throw new InvalidOperationException(string.Format(Resources.GetFeThumbprintLogError, feConfigManager.Errors.FirstOrDefault()));
                }

                if (CertificateHelper.TryGetCertificate(feCertificateThumbprint, StoreName.My, StoreLocation.LocalMachine, out X509Certificate2 cert) == false)
                {
                    throw new Exception(string.Format(Resources.FeCertificateMissingError, feCertificateThumbprint, feApplicationName));
                }

                // The certificate is disposed even when a check below throws.
                using (cert)
                {
                    // TestServiceCertificateRevocation chooses whether revocation is checked
                    // during validation.
                    if (CertificateHelper.ValidateCertificate(cert, TestServiceCertificateRevocation, true) == false)
                    {
                        throw new Exception(string.Format(Resources.FeCertificateValidationFailedError, feCertificateThumbprint, feApplicationName));
                    }

                    // With private-key checking on, a key period that has already ended is a hard
                    // failure.
                    if (TestServiceCertificateSkPeriod && (CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now, false) == false))
                    {
                        throw new Exception(string.Format(Resources.FeCertificatesPrivateKeyValidationFailedError, feCertificateThumbprint, feApplicationName, DateTime.Now));
                    }

                    // Tests validity at a future date. For example, with a 30-day delta and a
                    // certificate that expires in 10 days, this fails and produces a warning,
                    // while the test still passes.
                    if (CertificateHelper.CheckCertificateByDate(cert, DateTime.Now.Add(WarningDelta)) == false)
                    {
                        throw new WarningException(string.Format(Resources.FeCertificateExpireWarning, feCertificateThumbprint, feApplicationName, WarningDeltaIntValue, CurrentScale));
                    }

                    if (TestServiceCertificateSkPeriod)
                    {
                        if (CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now.Add(WarningDelta), false) == false)
                        {
                            throw new WarningException(string.Format(Resources.FeCertificatesPrivateKeyValidationFailedWarning, feCertificateThumbprint, feApplicationName, WarningDeltaIntValue, CurrentScale));
                        }
                    }
                }

                return true;
            }
            catch (WarningException wex)
            {
                // The warning is kept for the report, but the check counts as passed.
                ExceptionList.Add(wex);

                return true;
            }
            catch (Exception ex)
            {
                // Any other failure, including a missing thumbprint or a failed configuration
                // load, makes this check fail.
                ExceptionList.Add(ex);

                return false;
            }
        }

        protected bool ValidateClaimsProviderCertificates(string siteId, string feApplicationName)
        {
            bool testSpecificCertificate1Result = true;

            var feRegManager = new FrontendRegistryManager();
            feRegManager.Init(siteId, feApplicationName, false);
            var feConfigManager = new FrontendConfigurationManager(feRegManager.SiteId, feRegManager.ApplicationName, false);

            // A configuration load failure is thrown to Test rather than recorded here.
            if (feConfigManager.LoadConfiguration() == false)
            {
                throw feConfigManager.Errors.FirstOrDefault();
            }

            // Each issuer is handled in its own try block, so a failure on one does not stop the
            // others from being checked.
            foreach (DssClaimsProviderTrust claimsProvider in feConfigManager.TrustedIssuers)
            {
                // Disabled issuers are skipped entirely.
                if (claimsProvider.Enabled == false) 
                    continue;

                X509Certificate2 cert = null;
                try
                {
                    // Looks in Root, then TrustedPeople, then My under LocalMachine; the
                    // short-circuit && stops at the first store that holds the thumbprint.
                    if (CertificateHelper.TryGetCertificate(claimsProvider.Thumbprint, StoreName.Root, StoreLocation.LocalMachine, out cert) == false &&
                        CertificateHelper.TryGetCertificate(claimsProvider.Thumbprint, StoreName.TrustedPeople, StoreLocation.LocalMachine, out cert) == false &&
                        CertificateHelper.TryGetCertificate(claimsProvider.Thumbprint, StoreName.My, StoreLocation.LocalMachine, out cert) == false)
                    {
                        throw new Exception(string.Format(Resources.FeClaimCertificateMissing, claimsProvider.IssuerName, claimsProvider.Thumbprint, feApplicationName));
                    }

                    using (cert)
                    {
                        // TestSpecificCertificateRevocation1 chooses whether revocation is checked
                        // for issuer certificates.
                        if (CertificateHelper.ValidateCertificate(cert, TestSpecificCertificateRevocation1, true) == false)
                        {
                            throw new Exception(string.Format(Resources.FeClaimsCertificateValidationFailError, claimsProvider.IssuerName, claimsProvider.Thumbprint, feApplicationName));
                        }

                        if (TestSpecificCertificate1Sk && (CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now, false) == false))
                        {
                            // As for the service certificate, a private-key period that has
                            // already ended is a hard failure here.
                            throw new Exception(string.Format(Resources.FeClaimsCertificatesPrivateKeyValidationFailedError, claimsProvider.IssuerName, claimsProvider.Thumbprint, feApplicationName, DateTime.Now));
                        }

                        // Same future-date test as for the service certificate; failing it only
                        // adds a warning.
                        if (CertificateHelper.CheckCertificateByDate(cert, DateTime.Now.Add(WarningDelta)) == false)
                        {
                            throw new WarningException(string.Format(Resources.FeClaimsCertificateExpireWarning, claimsProvider.IssuerName, claimsProvider.Thumbprint, feApplicationName, WarningDeltaIntValue, CurrentScale));
                        }

                        if (TestServiceCertificateSkPeriod)
                        {
                            if (CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now.Add(WarningDelta), false) == false)
                            {
                                throw new WarningException(string.Format(Resources.FeClaimsCertificatesPrivateKeyValidationFailedWarning, claimsProvider.IssuerName, claimsProvider.Thumbprint, feApplicationName, WarningDeltaIntValue, CurrentScale));
                            }
                        }
                    }
                }
                catch (WarningException wex)
                {
                    // A warning leaves testSpecificCertificate1Result unchanged.
                    ExceptionList.Add(wex);
                }
                catch (Exception ex)
                {
                    ExceptionList.Add(ex);
                    // A hard failure lowers the result, but the loop goes on to the next issuer.
                    testSpecificCertificate1Result = false;
                }
                finally
                {
                    // cert is declared outside the try so that this block can dispose it on every
                    // path; the null-conditional call skips the disposal when no certificate
                    // object was set.
                    cert?.Dispose();
                }
            }

            // True when no enabled issuer had a hard failure, which includes the case where no
            // issuer is enabled.
            return testSpecificCertificate1Result;
        }
        #endregion Реализация JobTester
    }
}
