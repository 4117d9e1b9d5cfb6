/*
 * Checks the certificates an identity service site relies on and reports the outcome through the
 * shared Result and ExceptionList of the base test. Test reads the site id and service name from
 * the container parameters. It then runs up to four checks, each gated by a flag from the base:
 * the server TLS certificate, the service's own certificate named by a thumbprint in its stored
 * configuration, the certificates of enabled identity providers, and the encryption certificates
 * of enabled relying parties. Each finding becomes an exception: warnings are logged but keep a
 * check passing, while other errors fail it. Test marks the run completed only when no check
 * failed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.Identity.Services.Managers;
using NortaVio.DSS.Identity.Services.Configuration;
using NortaVio.DSS.Web.STS.Configuration;
using NortaVio.DSS.Identity.EntityFramework.Entities;
using NortaVio.DSS.Identity.EntityFramework.Store;
using NortaVio.DSS.Identity.Managers;
namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class StsCertificateValidationTest : CertificateValidationBase
    {
        private readonly string displayName = "Проверка сертификатов Центра Идентификации DSS";
        private readonly string friendlyDescription = Resources.StsCertificatesTestDescription;
        /// <summary>
        /// Returned by the two specific-certificate description overrides: the first pairs with
        /// TestSpecificCertificate1 and ValidateIdentityProviderCertificates, the second with
        /// TestSpecificCertificate2 and ValidateRelyingPartyCertificates.
        /// </summary>
        private readonly string specificCertTestDescription1 = "Проверка сертификатов ID провайдеров";
        private readonly string specificCertTestDescription2 = "Проверка сертификатов проверяющих сторон";

        public StsCertificateValidationTest(TestContainerConfiguration configSettings,
            TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
        }

        public StsCertificateValidationTest()
        {
        }


        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.AnalyticsService;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Measured;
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
            return specificCertTestDescription1;
        }

        public override string GetSecondtSpecificCertificateDisplayDescription()
        {
            return specificCertTestDescription2;
        }

        public override void Test()
        {
            // Starts as passed, and each enabled check below can only lower it.
            var result = true;
            try
            {
                // The check is written before && result so it still runs after an earlier check
                // has failed; with result first, short-circuiting would skip it and lose its
                // messages.
                if (TestTlsCertificate) result = ValidateServerTlsCertificate() && result;

                var stsApplicationName = Configuration.ConfigurationDictionaryExtension.GetStringValue
                    (ContainerSettings.ContainerParams, "StsDisplayName");

                // When the container gives no SiteId, site "1" is used, and the same id and name
                // go to every registry lookup below.
                string siteId;
                if (!ContainerSettings.ContainerParams.TryGetValue("SiteId", out siteId))
                    siteId = "1";

                // Each of these methods creates its own registry manager from siteId and
                // stsApplicationName, so they share no state besides ExceptionList.
                if (TestServiceCertificate) result = ValidateStsCertificate(siteId, stsApplicationName) && result;
                if (TestSpecificCertificate1) result = ValidateIdentityProviderCertificates(siteId, stsApplicationName) && result;
                if (TestSpecificCertificate2) result = ValidateRelyingPartyCertificates(siteId, stsApplicationName) && result;
            }
            catch (Exception e)
            {
                // Only errors that escape the per-check handlers arrive here, such as a registry
                // or database error in the provider or relying-party methods, which catch only
                // per-item failures; these errors are wrapped with the log message and fail the
                // whole run.
                ExceptionList.Add(new InvalidOperationException(string.Format(Resources.ServiceCertificatesValidationLogError, e.Message), e));
                result = false;
            }

            Result.Completed = result;
        }

        /// <summary>
        /// There is nothing to prepare, because Test resolves its settings on each run.
        /// </summary>
        public override void Init() { }

        /// <summary>
        /// Returns false only for hard failures; a WarningException from an approaching expiry is
        /// logged and still counts as success. The checks run in order, and the first one that
        /// fails throws, so the later ones are skipped.
        /// </summary>
        protected bool ValidateStsCertificate(string siteId, string stsApplicationName)
        {
            try
            {
                // Init locates the site's connection string, and the configuration manager reads
                // the service configuration through it.
                var registryManager = new StsRegistryManager();
                registryManager.Init(siteId, stsApplicationName);

                var configurationManager =
                    new StsConfigurationManager(registryManager.ConnectionString);

                string stsThumbprint;
                if (configurationManager.LoadConfiguration())
                {
                    stsThumbprint = configurationManager.ServiceConfiguration.ServiceCertificate;
                }
                else
                {
                    // When the configuration cannot be loaded there is no thumbprint to look up,
                    // so the first reported error (or null if there is none) goes into the
                    // message, and the outer catch turns it into a failure.
                    throw new InvalidOperationException(
                        string.Format(Resources.GetStsThumbprintLogError,
                        configurationManager.Errors.FirstOrDefault()));
                }

                X509Certificate2 stsCertificate;

                // The service certificate is looked up only in the local machine's personal store.
                if (!CertificateHelper.TryGetCertificate(stsThumbprint, StoreName.My,
                    StoreLocation.LocalMachine, out stsCertificate))
                    throw new Exception(string.Format(Resources.StsCertificateMissingError, stsThumbprint, stsApplicationName));
                try
                {
                    // TestServiceCertificateRevocation decides whether revocation is checked as
                    // part of validation.
                    if (!CertificateHelper.ValidateCertificate(stsCertificate, TestServiceCertificateRevocation, true))
                        throw new Exception(string.Format(Resources.StsCertificateValidationFailedError,
                                stsThumbprint, stsApplicationName));

                    // Here a private key period that has already ended is a hard error, and the
                    // message is dated with the current time.
                    if (TestServiceCertificateSkPeriod &&
                        !CertificateHelper.CheckPrivateKeyPeriodByDate(stsCertificate, DateTime.Now))
                    {
                        throw new Exception(string.Format(Resources.StsCertificatesPrivateKeyValidationFailedError,
                                                          stsThumbprint, stsApplicationName, DateTime.Now));
                    }

                    // The date checks repeated at now plus WarningDelta only warn. For example,
                    // with a 30-day delta, a certificate that passes the earlier checks but fails
                    // this one yields a WarningException, and the method still returns true.
                    if (!CertificateHelper.CheckCertificateByDate(stsCertificate, DateTime.Now.Add(WarningDelta)))
                    {
                        throw new
                            WarningException(string.Format(Resources.StsCertificateExpireWarning,
                                                           new object[]
                                                               {
                                                                   stsThumbprint, stsApplicationName, WarningDeltaIntValue, CurrentScale
                                                               }));
                    }

                    // Runs only after the current-date private key check has passed, so it reports
                    // only a key period that ends inside the warning window.
                    if (TestServiceCertificateSkPeriod)
                    {
                        if (
                            !CertificateHelper.CheckPrivateKeyPeriodByDate(stsCertificate, DateTime.Now.Add(WarningDelta)))
                        {
                            throw new
                                WarningException(string.Format(Resources.StsCertificatesPrivateKeyValidationFailedWarning,
                                                               new object[]
                                                                   {
                                                                       stsThumbprint, stsApplicationName, WarningDeltaIntValue, CurrentScale
                                                                   }));
                        }
                    }
                    return true;
                }
                finally
                {
                    // Disposes the certificate on every path, including the throws above, before
                    // the outer catch blocks sort the exception.
                    stsCertificate.Dispose();
                }
            }
            catch (WarningException e)
            {
                // Warnings are recorded but keep the check passing.
                ExceptionList.Add(e);
                return true;
            }
            catch (Exception e)
            {
                // Any other error fails the check, including a missing certificate or a
                // configuration that could not be loaded.
                ExceptionList.Add(e);
                return false;
            }
        }

        /// <summary>
        /// Checks every identity of every enabled identity provider and returns false if any
        /// identity hit a hard error. Failures are caught per identity, so one bad entry does not
        /// stop the rest from being checked. Errors opening the database are not caught here and
        /// reach the catch in Test.
        /// </summary>
        protected bool ValidateIdentityProviderCertificates(string siteId, string stsApplicationName)
        {
            var result = true;
            var registryManager = new StsRegistryManager();
            registryManager.Init(siteId, stsApplicationName);
            // The context, store and manager are disposed in reverse order when the loop ends.
            using (var context = new DssIdentityDbContext(registryManager.ConnectionString))
            using (var identityProviderStore = new IdentityProviderStore(context))
            using (var identityProviderManager = new IdentityProviderManager<IdentityProvider>(identityProviderStore))
            {
                foreach (var identityProvider in identityProviderManager.IdentityProviders)
                {
                    // Disabled providers are skipped, and so is the one whose DisplayName is
                    // exactly "realsts".
                    if (identityProvider.Enabled && identityProvider.DisplayName != "realsts")
                    {
                        foreach (var identity in identityProvider.Identities)
                        {
                            try
                            {
                                X509Certificate2 idpCertificate;
                                // A certificate embedded as Base64 in IdentityData is tried first;
                                // IdentityKey is treated as a thumbprint only if that fails.
                                if (!CertificateHelper.TryGetCertificateFromBase64String(identity.IdentityData, out idpCertificate))
                                {
                                    var idpCertificateThumbprint = CertificateHelper.GetHexFromUnknownString(identity.IdentityKey);
                                    // The stores are tried in the order Root, TrustedPeople, My,
                                    // all in LocalMachine. The && chain stops at the first store
                                    // that holds the thumbprint, and the provider is reported as
                                    // missing its certificate only when all three miss.
                                    if (!CertificateHelper.TryGetCertificate(idpCertificateThumbprint, StoreName.Root,
                                            StoreLocation.LocalMachine, out idpCertificate)
                                        && !CertificateHelper.TryGetCertificate(idpCertificateThumbprint, StoreName.TrustedPeople,
                                                StoreLocation.LocalMachine, out idpCertificate)
                                        && !CertificateHelper.TryGetCertificate(idpCertificateThumbprint, StoreName.My,
                                                StoreLocation.LocalMachine, out idpCertificate))
                                        throw new Exception(string.Format(Resources.StsIdentityProviderCertificateMissinglError,
                                            identityProvider.DisplayName, identity.IdentityKey, stsApplicationName));
                                }

                                try
                                {
                                    if (!CertificateHelper.ValidateCertificate(idpCertificate, TestSpecificCertificateRevocation1, true))
                                        throw new Exception(string.Format(Resources.StsIdentityProviderCertificateValidationFailError,
                                            identityProvider.DisplayName, identity.IdentityKey, stsApplicationName));

                                    // An already-ended private key period is raised as a
                                    // WarningException here, so it is logged without clearing
                                    // result.
                                    if (TestSpecificCertificate1Sk && !CertificateHelper.CheckPrivateKeyPeriodByDate(idpCertificate, DateTime.Now))
                                    {
                                        throw new
                                            WarningException(string.Format(Resources.StsIdentityProviderCertificatesPrivateKeyValidationFailedError,
                                                               identityProvider.DisplayName, identity.IdentityKey, stsApplicationName, DateTime.Now));
                                    }

                                    // Expiry within WarningDelta only warns, as it does for the
                                    // service certificate.
                                    if (!CertificateHelper.CheckCertificateByDate(idpCertificate, DateTime.Now.Add(WarningDelta)))
                                    {
                                        throw new
                                            WarningException(string.Format(Resources.StsIdentityProviderCertificateExpireWarning,
                                                                           new object[]
                                                                               {
                                                                                   identityProvider.DisplayName, identity.IdentityKey,
                                                                                   stsApplicationName, WarningDeltaIntValue, CurrentScale
                                                                               }));
                                    }

                                    if (TestSpecificCertificate1Sk)
                                    {
                                        if (
                                            !CertificateHelper.CheckPrivateKeyPeriodByDate(idpCertificate, DateTime.Now.Add(WarningDelta)))
                                        {
                                            throw new
                                                WarningException(string.Format(Resources.StsIdentityProviderCertificatesPrivateKeyValidationFailedWarning,
                                                                               new object[]
                                                                                   {
                                                                                       identityProvider.DisplayName, identity.IdentityKey,
                                                                                       stsApplicationName, WarningDeltaIntValue, CurrentScale
                                                                                   }));
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs whether or not a check threw, releasing each
                                    // certificate before the next identity.
                                    idpCertificate.Dispose();
                                }
                            }
                            catch (WarningException e)
                            {
                                // Warnings are logged without clearing result.
                                ExceptionList.Add(e);
                            }
                            catch (Exception e)
                            {
                                ExceptionList.Add(e);
                                // A hard error for one identity fails the whole method, but the
                                // loop goes on to the next identity.
                                result = false;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the encryption certificate of each enabled relying party and returns false if any
        /// certificate failed validation or could not be read. Parties with no encryption
        /// certificate are passed over without a message.
        /// </summary>
        protected bool ValidateRelyingPartyCertificates(string siteId, string stsApplicationName)
        {
            var result = true;
            var registryManager = new StsRegistryManager();
            registryManager.Init(siteId, stsApplicationName);
            using (var context = new DssIdentityDbContext(registryManager.ConnectionString))
            using (var relyingPartyStore = new RelyingPartyStore(context))
            using (var relyingPartyManager = new RelyingPartyManager<RelyingParty>(relyingPartyStore))
            {
                foreach (var relyingParty in relyingPartyManager.RelyingParties)
                {
                    if (relyingParty.Enabled)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(relyingParty.EncryptionCertificate))
                            {
                                // The certificate is decoded from the stored Base64 text; invalid
                                // Base64 or invalid certificate data throws, and the general catch
                                // treats that as a hard failure.
                                var cert = new X509Certificate2(Convert.FromBase64String(relyingParty.EncryptionCertificate));
                                // TestSpecificCertificateRevocation2 decides whether revocation is
                                // part of this validation.
                                if (!CertificateHelper.ValidateCertificate(cert, TestSpecificCertificateRevocation2, true))
                                    throw new Exception(string.Format(Resources.StsRelyingPartyCertificateValidationFailError,
                                        relyingParty.DisplayName, cert.Thumbprint));

                                // As for identity providers, an ended private key period is only a
                                // warning.
                                if (TestSpecificCertificate2Sk && !CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now))
                                {
                                    throw new
                                        WarningException(string.Format(Resources.StsStsRelyingPartyCertificatesPrivateKeyValidationFailedError,
                                                           relyingParty.DisplayName, cert.Thumbprint, DateTime.Now));
                                }

                                // Expiry within WarningDelta warns, and the message carries the
                                // delta value and its scale.
                                if (!CertificateHelper.CheckCertificateByDate(cert, DateTime.Now.Add(WarningDelta)))
                                {
                                    throw new
                                        WarningException(string.Format(Resources.StsRelyingPartyCertificateExpireWarning,
                                                                       new object[]
                                                                           {
                                                                               relyingParty.DisplayName, cert.Thumbprint, WarningDeltaIntValue, CurrentScale
                                                                           }));
                                }

                                if (TestSpecificCertificate2Sk)
                                {
                                    if (
                                        !CertificateHelper.CheckPrivateKeyPeriodByDate(cert, DateTime.Now.Add(WarningDelta)))
                                    {
                                        throw new
                                            WarningException(string.Format(Resources.StsStsRelyingPartyCertificatesPrivateKeyValidationFailedWarning,
                                                                           new object[]
                                                                               {
                                                                                   relyingParty.DisplayName, cert.Thumbprint, WarningDeltaIntValue, CurrentScale
                                                                               }));
                                    }
                                }
                            }
                        }
                        catch (WarningException e)
                        {
                            ExceptionList.Add(e);
                        }
                        catch (Exception e)
                        {
                            ExceptionList.Add(e);
                            // One failing party fails the method, but the loop still checks the
                            // remaining parties.
                            result = false;
                        }

                    }
                }
            }
            return result;
        }
    }
}
