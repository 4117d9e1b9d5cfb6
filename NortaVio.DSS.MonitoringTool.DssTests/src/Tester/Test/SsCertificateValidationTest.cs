/*
 * Checks the certificates a signature service site relies on: optionally the server TLS
 * certificate, then the service certificate named in the service configuration, the enabled
 * trusted-issuer certificates and the enabled enrollment (operator) certificates. Test reads the
 * site id and display name from the container parameters and runs each check that its flag
 * switches on. Every check resolves the site's connection string through SignServerRegManager and
 * looks certificates up by thumbprint in LocalMachine stores. Each check then applies the same
 * order of tests: chain validation and a private key period already over are errors, while expiry
 * or key-period end within WarningDelta are warnings. Both errors and warnings go to
 * ExceptionList, but only errors make Result.Completed false.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using NortaVio.DSS.Common.Enrollment.Enums;
using NortaVio.DSS.Common.Enrollment.Managers;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.SignatureServer.Data.Entities;
using NortaVio.DSS.SignatureServer.Data.Store;
using NortaVio.DSS.SignatureServer.Diagnostics;
using NortaVio.DSS.SignatureServer.Managers.Configuration;
using System.Security.Cryptography.X509Certificates;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class SsCertificateValidationTest : CertificateValidationBase
    {
        /// <summary>
        /// Returned by GetTestDisplayName; the local variable of the same name in Test holds the
        /// SsDisplayName parameter instead.
        /// </summary>
        private readonly string displayName = "Проверка сертификатов Сервиса Подписи DSS";

        private readonly string friendlyDescription = Resources.SsCertificatesTestDescription;

        /// <summary>
        /// Description for the TestSpecificCertificate1 group, which Test routes to
        /// ValidateClaimsProviderCertificates.
        /// </summary>
        private readonly string specificCertTestDescription1 = "Проверка сертификатов доверенных издателей";
        /// <summary>
        /// Description for the TestSpecificCertificate2 group, which Test routes to
        /// ValidateEnrollCertificates.
        /// </summary>
        private readonly string specificCertTestDescription2 = "Проверка сертификатов операторов УЦ";

        public SsCertificateValidationTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(
                configSettings, testConfiguration)
        {
        }

        public SsCertificateValidationTest()
        {
        }

        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override string GetFirstSpecificCertificateDisplayDescription()
        {
            return specificCertTestDescription1;
        }

        public override string GetSecondtSpecificCertificateDisplayDescription()
        {
            return specificCertTestDescription2;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.SignService;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.SignService;
        }

        public override bool MinModeSupported()
        {
            return false;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        public override void Test()
        {
            // Starts true and is ANDed with each enabled check, so one failing check turns the
            // whole result false without skipping later checks.
            var success = true;
            try
            {
                if (TestTlsCertificate)
                {
                    // The check is written before && so it runs even when success is already
                    // false; swapping the operands would skip it after an earlier failure.
                    success = ValidateServerTlsCertificate() && success;
                }

                var displayName = ContainerSettings.ContainerParams.GetStringValue("SsDisplayName");
                // When the container has no SiteId parameter, site "1" is used, the same default
                // as the database connection test.
                if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out var siteId))
                {
                    siteId = "1";
                }

                if (TestServiceCertificate)
                {
                    success = ValidateSignServerCertificate(siteId, displayName) && success;
                }

                if (TestSpecificCertificate1)
                {
                    success = ValidateClaimsProviderCertificates(siteId, displayName) && success;
                }

                if (TestSpecificCertificate2)
                {
                    success = ValidateEnrollCertificates(siteId, displayName) && success;
                }
            }
            catch (Exception e)
            {
                // Catches what the checks let escape, such as a failed configuration load in
                // ValidateClaimsProviderCertificates or a failure while setting up the registry or
                // enrollment managers, and records it as one wrapped error.
                ExceptionList.Add(new InvalidOperationException(string.Format(
                    Resources.ServiceCertificatesValidationLogError, e.Message),
                    e));

                success = false;
            }

            // Set once at the end, so a warning-only run still reports completed.
            Result.Completed = success;
        }

        public override void Init()
        {
        }

        /// <summary>
        /// Returns true when the service certificate passes or only draws a warning, and false on
        /// any error; either way the reason is added to ExceptionList rather than thrown.
        /// </summary>
        protected bool ValidateSignServerCertificate(string siteId, string ssApplicationName)
        {
            try
            {
                var regManager = new SignServerRegManager();
                // Init with the site id and application name supplies the connection string used
                // to load the service configuration.
                regManager.Init(siteId, ssApplicationName, false);

                var configurationManager = new SignServerConfigurationManager(regManager.ConnectionString, false);
                string ssCertificateThumbprint;

                if (configurationManager.LoadConfiguration())
                {
                    ssCertificateThumbprint = configurationManager.ServiceCertificateThumbprint;
                }
                else
                {
                    // A failed configuration load becomes an error whose message carries the first
                    // reported configuration error.
                    throw new Exception(string.Format(Resources.GetSignServerThumbprintLogError,
                        configurationManager.Errors.FirstOrDefault()));
                }

                // The service certificate is searched for only in LocalMachine\My.
                if (!CertificateHelper.TryGetCertificate(
                    ssCertificateThumbprint,
                    StoreName.My,
                    StoreLocation.LocalMachine,
                    out var ssCertificate))
                {
                    throw new Exception(string.Format(Resources.SsCertificateMissingError,
                        ssCertificateThumbprint, ssApplicationName));
                }

                // Disposes the certificate obtained from the store on every exit path, including
                // the thrown warnings and errors.
                using (ssCertificate)
                {
                    // Whether revocation is checked depends on the
                    // TestServiceCertificateRevocation setting.
                    if (!CertificateHelper.ValidateCertificate(ssCertificate, TestServiceCertificateRevocation, true))
                    {
                        throw new Exception(string.Format(Resources.SsCertificateValidationFailedError,
                            ssCertificateThumbprint, ssApplicationName));
                    }

                    // Checks against the current time run before the WarningDelta checks, so a key
                    // period that has already ended is reported as an error and not just as a
                    // warning.
                    if (TestServiceCertificateSkPeriod &&
                        !CertificateHelper.CheckPrivateKeyPeriodByDate(ssCertificate, DateTime.Now, false))
                    {
                        throw new Exception(string.Format(Resources.SsCertificatesPrivateKeyValidationFailedError,
                            ssCertificateThumbprint,
                            DateTime.Now));
                    }

                    // Example: with WarningDelta of 30 days and a certificate expiring in 10 days,
                    // the check at now plus 30 days fails and yields a warning, while the earlier
                    // checks at the current time have passed.
                    if (!CertificateHelper.CheckCertificateByDate(ssCertificate, DateTime.Now.Add(WarningDelta)))
                    {
                        // Throwing a warning ends the remaining checks, so when the certificate
                        // expiry warning fires, the private key period warning is not evaluated.
                        throw new WarningException(string.Format(
                            Resources.SsCertificateExpireWarning,
                            ssCertificateThumbprint,
                            ssApplicationName,
                            WarningDeltaIntValue,
                            CurrentScale));
                    }

                    if (TestServiceCertificateSkPeriod &&
                        !CertificateHelper.CheckPrivateKeyPeriodByDate(ssCertificate, DateTime.Now.Add(WarningDelta), false))
                    {
                        throw new WarningException(
                            string.Format(Resources.SsCertificatesPrivateKeyValidationFailedWarning,
                                ssCertificateThumbprint,
                                WarningDeltaIntValue,
                                CurrentScale));
                    }

                    return true;
                }
            }
            catch (WarningException w)
            {
                // Warnings are kept for reporting but count as a pass.
                ExceptionList.Add(w);
                return true;
            }
            catch (Exception e)
            {
                ExceptionList.Add(e);
                return false;
            }
        }

        /// <summary>
        /// Checks the authentication certificate of each enrollment returned by an EnrollManager
        /// that reads the site database. Each enrollment has its own try block, so one bad entry
        /// does not stop the rest. The method returns false if any enrollment produced an error,
        /// and warnings leave it true.
        /// </summary>
        protected bool ValidateEnrollCertificates(string siteId, string ssApplicationName)
        {
            var success = true;
            var regManager = new SignServerRegManager();
            // Setup here sits outside the per-enrollment try, so its exceptions reach the catch in
            // Test.
            regManager.Init(siteId, ssApplicationName, false);

            var enrollManager = new EnrollManager(new DssAuthorityStore(
                    new SignatureServerDB(regManager.ConnectionString)),
                SignServerLogManager.GetEnrollManagerTraceLog(),
                SignServerLogManager.GetEnrollManagerEventLog(),
                null,
                null);
            foreach (var enroll in enrollManager.EnrollDescriptions)
            {
                // Declared outside the try so that the finally block can dispose it; it stays null
                // for skipped enrollments and when the lookup fails.
                X509Certificate2 certificate = null;
                try
                {
                    if (!enroll.IsEnabled)
                    {
                        continue;
                    }

                    // Enrollments whose type id is 1 are skipped and never checked.
                    if (enroll.TypeDescription.Id == 1)
                    {
                        continue;
                    }

                    // Any exception from reading this setting or from the checks below is caught
                    // for this enrollment only and counted as an error.
                    var thumbprint = enroll.Settings[EnrollParam.AuthCertHash];
                    // Operator certificates are searched for only in LocalMachine\My.
                    if (!CertificateHelper.TryGetCertificate(
                        thumbprint,
                        StoreName.My,
                        StoreLocation.LocalMachine,
                        out certificate))
                    {
                        throw new Exception(string.Format(
                            Resources.MissingCertificateError,
                            thumbprint,
                            StoreLocation.LocalMachine,
                            StoreName.My));
                    }

                    if (!CertificateHelper.ValidateCertificate(certificate, TestSpecificCertificateRevocation2, true))
                    {
                        throw new Exception(string.Format(
                            Resources.SsEnrollCertificateValidationFailError,
                            enroll.Id,
                            ssApplicationName,
                            certificate.Thumbprint));
                    }

                    if (TestSpecificCertificate2Sk && !CertificateHelper.CheckPrivateKeyPeriodByDate(certificate,
                        DateTime.Now, false))
                    {
                        throw new Exception(string.Format(
                            Resources.SsEnrollsPrivateKeyValidationFailedError,
                            enroll.Id,
                            ssApplicationName,
                            DateTime.Now,
                            certificate.Thumbprint));
                    }

                    // Example: WarningDelta of 7 days and a certificate expiring in 3 days gives a
                    // warning for this enrollment, and the private key period warning after it is
                    // not reached.
                    if (!CertificateHelper.CheckCertificateByDate(certificate, DateTime.Now.Add(WarningDelta)))
                    {
                        throw new WarningException(string.Format(
                            Resources.SsEnrollCertificateExpireWarning,
                            enroll.Id,
                            ssApplicationName,
                            WarningDeltaIntValue,
                            CurrentScale,
                            certificate.Thumbprint));
                    }

                    if (TestSpecificCertificate2Sk &&
                        !CertificateHelper.CheckPrivateKeyPeriodByDate(
                            certificate, DateTime.Now.Add(WarningDelta), false))
                    {
                        throw new WarningException(string.Format(
                            Resources.SsEnrollsPrivateKeyValidationFailedWarning,
                            enroll.Id,
                            ssApplicationName,
                            WarningDeltaIntValue,
                            CurrentScale,
                            certificate.Thumbprint));
                    }
                }
                catch (WarningException w)
                {
                    ExceptionList.Add(w);
                }
                catch (Exception e)
                {
                    ExceptionList.Add(e);
                    success = false;
                }
                finally
                {
                    // Also runs on the continue paths, where certificate is still null, hence the
                    // null-conditional call.
                    certificate?.Dispose();
                }
            }

            return success;
        }

        /// <summary>
        /// Checks every enabled trusted issuer from the service configuration. Results and warnings
        /// are collected per issuer as in the enrollment check, and the method returns false if any
        /// issuer produced an error.
        /// </summary>
        protected bool ValidateClaimsProviderCertificates(string siteId, string ssApplicationName)
        {
            var success = true;
            var regManager = new SignServerRegManager();
            regManager.Init(siteId, ssApplicationName, false);

            var configurationManager = new SignServerConfigurationManager(regManager.ConnectionString, false);
            if (!configurationManager.LoadConfiguration())
            {
                // A configuration that fails to load is thrown out of the method to Test's handler
                // rather than being recorded per issuer.
                throw configurationManager.Errors.FirstOrDefault();
            }

            foreach (var claim in configurationManager.TrustedIssuers)
            {
                // Disabled issuers are skipped and do not affect the result.
                if (claim.Enabled)
                {
                    try
                    {
                        X509Certificate2 claimsCertificate = null;

                        // Looks in LocalMachine Root, then TrustedPeople, then My, and stops at
                        // the first store that holds the thumbprint because && short-circuits.
                        if (!CertificateHelper.TryGetCertificate(
                                claim.Thumbprint,
                                StoreName.Root,
                                StoreLocation.LocalMachine,
                                out claimsCertificate) &&
                            !CertificateHelper.TryGetCertificate(
                                claim.Thumbprint,
                                StoreName.TrustedPeople,
                                StoreLocation.LocalMachine,
                                out claimsCertificate) &&
                            !CertificateHelper.TryGetCertificate(
                                claim.Thumbprint,
                                StoreName.My,
                                StoreLocation.LocalMachine,
                                out claimsCertificate))
                        {
                            throw new Exception(string.Format(
                                Resources.SsClaimCertificateMissing,
                                claim.IssuerName,
                                claim.Thumbprint,
                                ssApplicationName));
                        }

                        // Disposes whichever store copy was found, including when a warning or
                        // error is thrown.
                        using (claimsCertificate)
                        {
                            // Revocation checking for issuers follows
                            // TestSpecificCertificateRevocation1, which is separate from the
                            // service and operator settings.
                            if (!CertificateHelper.ValidateCertificate(claimsCertificate,
                                TestSpecificCertificateRevocation1, true))
                            {
                                throw new Exception(string.Format(Resources.SsClaimsCertificateValidationFailError,
                                    claim.IssuerName, claim.Thumbprint, ssApplicationName));
                            }

                            // A private key period already over counts as an error, as in the
                            // service and operator checks.
                            if (TestSpecificCertificate1Sk && !CertificateHelper.CheckPrivateKeyPeriodByDate(
                                claimsCertificate,
                                DateTime.Now, false))
                            {
                                throw new Exception(string.Format(
                                    Resources.SsClaimsPrivateKeyValidationFailedError,
                                    claim.IssuerName,
                                    claim.Thumbprint,
                                    ssApplicationName,
                                    DateTime.Now));
                            }

                            // Expiry within WarningDelta is only a warning, so an issuer close to
                            // expiry still counts as a pass.
                            if (!CertificateHelper.CheckCertificateByDate(
                                claimsCertificate,
                                DateTime.Now.Add(WarningDelta)))
                            {
                                throw new WarningException(string.Format(
                                    Resources.SsClaimsCertificateExpireWarning,
                                    claim.IssuerName,
                                    claim.Thumbprint,
                                    ssApplicationName,
                                    WarningDeltaIntValue,
                                    CurrentScale));
                            }

                            if (TestSpecificCertificate1Sk && !CertificateHelper.CheckPrivateKeyPeriodByDate(
                                claimsCertificate,
                                DateTime.Now.Add(WarningDelta), false))
                            {
                                throw new WarningException(string.Format(
                                    Resources.SsClaimsPrivateKeyValidationFailedWarning,
                                    claim.IssuerName,
                                    claim.Thumbprint,
                                    ssApplicationName,
                                    WarningDeltaIntValue,
                                    CurrentScale));
                            }
                        }
                    }
                    catch (WarningException w)
                    {
                        ExceptionList.Add(w);
                    }
                    catch (Exception e)
                    {
                        ExceptionList.Add(e);
                        success = false;
                    }
                }
            }

            return success;
        }
    }
}
