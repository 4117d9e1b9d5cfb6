/*
 * Runs a monitoring check that a test user can authenticate, either through a WCF channel or
 * through the STS REST client. The constructor reads DssConnectionType from the container
 * parameters once, and that fixes the path. Init prepares the WCF channel factory. Test either
 * builds the WCF factory with the test user's credentials or requests an access token over REST.
 * Success sets Result.Completed; failures are not thrown but added to ExceptionList with a
 * formatted message.
 */
using System;
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Identity.Clients;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Channels;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class AuthenticationTest : NoParamsTestBase
    {
        private IDssChannelFactory channelFactory;
        private readonly string displayName = "Тестовая аутентификация";
        private readonly string friendlyDescription = Resources.AuthenticationTestDescription;
        /// <summary>
        /// Stays false when the parameterless constructor is used, so such an instance always takes
        /// the WCF path.
        /// </summary>
        private readonly bool useRestApi = false;

        public AuthenticationTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            // если определен тип подключения, то используем его, иначе default="WCF"
            var ruleName = "DssConnectionType";
            // Only the exact, case-sensitive value RestApi selects REST; a missing, empty or other
            // value falls back to WCF.
            ContainerSettings.ContainerParams.TryGetValue(ruleName, out string connectionType);
            if (string.IsNullOrEmpty(connectionType)) connectionType = "WCF";

            useRestApi = connectionType == "RestApi";
        }

        public AuthenticationTest()
        {
        }

        public override string GetFriendlyDescription()
        {
            return friendlyDescription;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Dss;
        }

        public override bool MinModeSupported()
        {
            return true;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        /// <summary>
        /// With REST the client is created inside Test on each run, so nothing is prepared here.
        /// </summary>
        public override void Init()
        {
            // для RestApi init будет происходить непосредственно в Test()
            if (useRestApi)
                return;

            // инициализация для WCF
            channelFactory = new DssWsHttpChannel();
        }

        public override void Test()
        {
            // Если для тестирования используется библиотека для WCF
            if (!useRestApi)
            {
                GetAccessTokenUsingWCF();
                return;
            }

            // Если для тестирования используется библиотека для RestApi
            string urlSts = ContainerSettings.ContainerParams.GetStsRestAddress();
            StsClient stsClient = new StsClient(new Common.Clients.Rest.RestClientOptions { BaseAddress = urlSts });
            try
            {
                // A missing or empty AppliesTo is replaced by a resource URI built from the sign
                // server application name.
                string appliesTo = ContainerSettings.ContainerParams.GetStringValue("AppliesTo");
                appliesTo = string.IsNullOrEmpty(appliesTo) ? "urn:nortavio:dss:signserver:" + ContainerSettings.ContainerParams.GetSsApplicationName() : appliesTo;

                // The async token request runs synchronously, and a pass means it finished without
                // throwing. The client secret and user password are stored protected and are
                // unprotected only for this call.
                AsyncHelper.RunSync(
                    () => stsClient.GetAccessTokenForResouceAsync(
                        ContainerSettings.ContainerParams.GetStringValue("DssClientId"),
                        MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("DssClientSecret")),
                        appliesTo,
                        ContainerSettings.ContainerParams.GetStringValue("TestUserName"),
                        MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("TestUserPassword"))
                    )
                );

                Result.Completed = true;
            }
            catch (Exception ex)
            {
                // The recorded failure keeps only the caught exception's message, not its type or
                // stack.
                ExceptionList.Add(new Exception(string.Format(Resources.UserAuthenticationTestFailError, ex.Message)));
            }
            finally
            {
                stsClient?.Dispose();
            }
        }

        /// <summary>
        /// Используется библиотека для WCF
        /// </summary>
        private void GetAccessTokenUsingWCF()
        {
            try
            {
                // A new channel factory is created here too, replacing the one from Init. A pass
                // means CreateChannelFactory completed with the test user's credentials without
                // throwing.
                channelFactory = new DssWsHttpChannel();
                channelFactory.CreateChannelFactory(ContainerSettings.ContainerParams, ContainerSettings.ContainerParams.GetStringValue("TestUserName"),
                    MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue("TestUserPassword")));
                Result.Completed = true;
            }
            catch (Exception exception)
            {
                ExceptionList.Add(new Exception(string.Format(Resources.UserAuthenticationTestFailError, exception.Message)));
            }
        }

    }
}
