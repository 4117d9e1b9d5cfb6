/*
 * Runs a signing check against a signature server and also provides the editor for its settings.
 * The configuring constructor reads the signature type, parameter string, TSP address and
 * certificate id from the test configuration. Test then fetches the user's certificates over a WCF
 * channel or through REST clients that hold an STS token, lets PrepareSignatureParams choose the
 * data, certificate and parameter dictionary, and sends one sign request. The parameterless
 * constructor builds the controls: LoadData fills them, the combo box handlers keep the parameter
 * list and TSP box in step with the chosen type, and SaveButtonClick writes a new configuration to
 * the tree node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using NortaVio.DSS.Common.Clients.Rest;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Identity.Clients;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Channels;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.SignatureServer.Clients;
using Microsoft.ManagementConsole;
using View = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    /// <summary>
    /// Тест подписания документа
    /// </summary>
    partial class ComplexSignatureTest : TestBase
    {
        private readonly string friendlyDescription = Resources.SignatureTestDescription;
        /// <summary>
        /// -1 means no certificate id was configured; GetCertificate then picks the user's default
        /// certificate instead of matching an id.
        /// </summary>
        private readonly int certId = -1;
        private readonly string displayName = "Тестовая подпись";
        /// <summary>
        /// These four keys name the TestParams entries; the configuring constructor, LoadData and
        /// SaveButtonClick all use them, so renaming one changes which saved entry each of them
        /// reads or writes.
        /// </summary>
        private const string TypeParamStringName = "SignatureType";
        private const string SignatureParamName = "SignatureParams";
        private const string TspAddressParamName = "TSP";
        private const string CertIdParamName = "CertId";

        /// <summary>
        /// Only Init assigns this, and only when useRestApi is false; Test and its finally block
        /// use it on that path alone.
        /// </summary>
        private IDssChannelFactory channelFactory;
        private readonly SignatureType signatureType;
        /// <summary>
        /// The raw choice from the parameter combo box, such as "XLT1" or "XMLTemplate 2012_256";
        /// PrepareSignatureParams interprets it according to signatureType.
        /// </summary>
        private readonly string signatureParams;
        private readonly string tspAddress;
        private bool useRestApi;

        /// <summary>
        /// Builds the instance that actually runs the test; it does not call InitializeComponent,
        /// so the editing controls are not created here.
        /// </summary>
        public ComplexSignatureTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
            : base(configSettings, testConfiguration)
        {
            
            string dssConnectionType;
            // A missing DssConnectionType falls back to "WCF", and only the exact string "RestApi"
            // selects the REST path; any other value also means WCF.
            if (!ContainerSettings.ContainerParams.TryGetValue(nameof(TestParamsNames.DssConnectionType), out dssConnectionType))
                dssConnectionType = "WCF";

            this.useRestApi = dssConnectionType == "RestApi"; 
            try
            {
                string type;
                GetStringValueFromConfig(testConfiguration, TypeParamStringName, out type);
                // Enum.TryParse without an ignoreCase flag is case-sensitive, so the stored name
                // must match the enum member exactly.
                if (!Enum.TryParse(type, out signatureType))
                    throw new ArgumentException(string.Format(Resources.ParamIsNotValidSignatureType, type));

                // The optional parameters default to "" and certId to -1 when absent, so a
                // configuration holding only SignatureType is enough to run.
                TryGetStringValueFromConfig(testConfiguration, SignatureParamName, out signatureParams, "");
                TryGetStringValueFromConfig(testConfiguration, TspAddressParamName, out tspAddress, "");
                TryGetIntValueFromConfig(testConfiguration, CertIdParamName, out certId, -1);
            }
            catch (Exception e)
            {
                // Any configuration failure, including the invalid type above, is rethrown as a
                // plain Exception carrying only the inner message.
                throw new Exception(string.Format(Resources.TestParamsError, e.Message));
            }
        }

        /// <summary>
        /// Used for the editing view; the configuration fields keep their defaults here, and
        /// LoadData fills the controls afterwards.
        /// </summary>
        public ComplexSignatureTest()
        {
            InitializeComponent();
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

        public override void Init()
        {
            // On the REST path no factory is needed because Test creates its own clients on each
            // run.
            if (!this.useRestApi)
                this.channelFactory = new DssWsHttpChannel();
        }

        public override void Test()
        {
            try
            {
                IList<DSSCertificate> certificates;
                if (!this.useRestApi)
                {
                    
                    // The stored password is unprotected just before use and passed with the user
                    // name when the channel factory is created.
                    this.channelFactory.CreateChannelFactory(ContainerSettings.ContainerParams, ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName)),
                                    MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserPassword))));
                    var channel = this.channelFactory.GetChannel();
                    certificates = channel.GetCertificates();

                    // Certificates must be fetched first, because PrepareSignatureParams chooses
                    // the signing certificate from this list.
                    var (dataToSign, signCert, signatureParamsList) = this.PrepareSignatureParams(certificates);
                    channel.SignDocument(dataToSign, this.signatureType, signCert.ID, string.Empty, signatureParamsList);
                    // Completed is set only when the sign call returns without throwing; any
                    // failure skips it and lands in the catch below.
                    this.Result.Completed = true;
                }
                else
                {
                    string token;
                    var stsOptions = new RestClientOptions
                    {
                        BaseAddress = ContainerSettings.ContainerParams.GetStsRestAddress()
                    };

                    using (var stsClient = new StsClient(stsOptions))
                    {
                        string appliesTo = ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.AppliesTo));
                        // When AppliesTo is empty, the audience is built from the fixed prefix
                        // plus the signature server application name.
                        appliesTo = string.IsNullOrEmpty(appliesTo) ? "urn:nortavio:dss:signserver:" + ContainerSettings.ContainerParams.GetSsApplicationName() : appliesTo;
                        // AsyncHelper.RunSync blocks on the async STS call so that Test can stay
                        // synchronous; the token obtained is then used for both signature server
                        // calls.
                        token = AsyncHelper.RunSync(() => stsClient.GetAccessTokenForResouceAsync(
                                    ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.DssClientId)),
                                    MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.DssClientSecret))),
                                    appliesTo,
                                    ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName)),
                                    MonitoringHelper.UnprotectString(ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserPassword)))));
                    }

                    using (var ssClient = new SignServerClient(new RestClientOptions
                    {
                        BaseAddress = ContainerSettings.ContainerParams.GetSsRestAddress()
                    }))
                    {
                        // Each certificate returned by the REST client is cast to DSSCertificate
                        // so that PrepareSignatureParams and GetCertificate can serve both
                        // transports.
                        certificates = AsyncHelper.RunSync(() => ssClient.GetCertificatesAsync(token))
                            .Select(c => (DSSCertificate)c)
                            .ToList();

                        var (dataToSign, signCert, signatureParamsList) = this.PrepareSignatureParams(certificates);
                        var result = AsyncHelper.RunSync(() => ssClient.SignDocumentAsync(token, dataToSign, this.signatureType, signCert.ID, string.Empty, signatureParamsList));
                        this.Result.Completed = true;
                    }
                }                
            }
            catch (Exception e)
            {
                // Errors are collected in ExceptionList rather than rethrown, so one failed run is
                // reported instead of ending the caller.
                this.ExceptionList.Add(new Exception(string.Format(Resources.ComplexSingatureTestLogError, e.Message)));
            }
            finally
            {
                // The WCF channel is closed whether signing succeeded or failed.
                if (!this.useRestApi)
                    this.channelFactory.CloseChannel();
            }
        }

        public override void LoadData()
        {
            // The saved configuration is taken from the tree node that owns the parent view.
            TestConfiguration test = ((ITestNode)((View)ParentFormView).ScopeNode).GetTestData();
            testDescriptionTextBox.Text = friendlyDescription;

            // Every SignatureType name is offered in the list, including types that have no case
            // in SignatureTypeComboBoxSelectedIndexChanged.
            foreach (string name in Enum.GetNames(typeof(SignatureType)))
            {
                signatureTypeComboBox.Items.Add(name);
            }

            if (test.TestParams.Count != 0)
            {
                string type;
                GetStringValueFromConfig(test, TypeParamStringName, out type);
                // Selecting the type fires SignatureTypeComboBoxSelectedIndexChanged, which fills
                // the parameter list; this must come before the parameter item is selected, or
                // that item would not be in the list.
                signatureTypeComboBox.SelectedItem = type;

                string signType;
                if (TryGetStringValueFromConfig(test, SignatureParamName, out signType, ""))
                {
                    // This selection fires SignatureParamsComboBoxSelectedIndexChanged, which may
                    // clear the TSP box, so the saved TSP address is written after it.
                    signatureParamsComboBox.SelectedItem = signType;
                    signatureParamsComboBox.Enabled = true;
                }

                string tsp;
                if (TryGetStringValueFromConfig(test, TspAddressParamName, out tsp, ""))
                {
                    tspAddressTextBox.Text = tsp;
                    tspAddressTextBox.Enabled = true;
                }
                string certId;
                if (TryGetStringValueFromConfig(test, CertIdParamName, out certId, ""))
                    certIdTextBox.Text = certId;

                // The handlers fired above each set the status to Changed, so Loaded is set last
                // to overwrite it.
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
            }
            else
            {
                // With no saved params, choosing index 0 fires the type handler, which fills the
                // parameter list for the first enum name.
                signatureTypeComboBox.SelectedIndex = 0;
                statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
            }

            testTypeLabel.Text = GetTestDisplayName();
        }

        private (byte[] DataToSign, DSSCertificate SignCert, Dictionary<SignatureParams, string> SignatureParamsList) PrepareSignatureParams(IList<DSSCertificate> certificates)
        {
            DSSCertificate signCert;
            byte[] dataToSign;
            var signatureParamsList = new Dictionary<SignatureParams, string>();

            switch (this.signatureType)
            {
                case SignatureType.CAdES:
                    signatureParamsList.Add(SignatureParams.CADESType, this.signatureParams);
                    signatureParamsList.Add(SignatureParams.TSPAddress, this.tspAddress);

                    // Fresh random content is generated on every run, so each run signs different
                    // data.
                    Random random = new Random();
                    dataToSign = new byte[10240];
                    random.NextBytes(dataToSign);

                    signCert = this.GetCertificate(certificates);
                    break;
                case SignatureType.CMS:
                case SignatureType.GOST3410:
                    // C# switch sections share one scope, so this assigns the random variable
                    // declared in the CAdES section instead of declaring a new one.
                    random = new Random();
                    dataToSign = new byte[10240];
                    random.NextBytes(dataToSign);

                    signCert = this.GetCertificate(certificates);
                    break;
                case SignatureType.MSOffice:
                    // MSOffice and PDF sign fixed documents embedded in the resources, since those
                    // signature types need a document in the matching format.
                    dataToSign = Resources.GoogleDOCX;
                    signCert = this.GetCertificate(certificates);
                    break;
                case SignatureType.PDF:
                    // The "CAdES XLT1" choice is sent as PDFFormat "CAdES". Every other
                    // choice, such as "CAdEST" or "CMS", is passed through unchanged. TSPAddress is
                    // sent in both branches, even when it is empty.
                    if (signatureParams == "CAdES XLT1")
                    {
                        signatureParamsList.Add(SignatureParams.PDFFormat, "CAdES");
                        signatureParamsList.Add(SignatureParams.TSPAddress, this.tspAddress);
                    }
                    else
                    {
                        signatureParamsList.Add(SignatureParams.PDFFormat, this.signatureParams);
                        signatureParamsList.Add(SignatureParams.TSPAddress, this.tspAddress);
                    }

                    dataToSign = Resources.GooglePDF;
                    signCert = this.GetCertificate(certificates);
                    break;
                case SignatureType.XMLDSig:
                    switch (this.signatureParams)
                    {
                        // All three template choices send XMLDSigType "XMLTemplate". They
                        // differ only in the test document and in the public key algorithm OID the
                        // certificate must have.
                        case "XMLTemplate":
                            dataToSign = System.Text.Encoding.UTF8.GetBytes(Resources.GoogleXML);
                            signCert = this.GetCertificate(certificates, "1.2.643.2.2.19");
                            signatureParamsList.Add(SignatureParams.XMLDSigType, "XMLTemplate");
                            break;

                        case "XMLTemplate 2012_256":
                            dataToSign = System.Text.Encoding.UTF8.GetBytes(Resources.GoogleXML2012_256);
                            signCert = this.GetCertificate(certificates, "1.2.643.7.1.1.1.1");
                            signatureParamsList.Add(SignatureParams.XMLDSigType, "XMLTemplate");

                            break;

                        case "XMLTemplate 2012_512":
                            dataToSign = System.Text.Encoding.UTF8.GetBytes(Resources.GoogleXML2012_512);
                            signCert = this.GetCertificate(certificates, "1.2.643.7.1.1.1.2");
                            signatureParamsList.Add(SignatureParams.XMLDSigType, "XMLTemplate");

                            break;

                        // Other choices, such as "XMLEnveloped" and "XMLEnveloping", are sent as
                        // the XMLDSigType itself and may use any certificate chosen by the default
                        // rules.
                        default:
                            dataToSign = System.Text.Encoding.UTF8.GetBytes(Resources.GoogleXML);
                            signCert = this.GetCertificate(certificates);
                            signatureParamsList.Add(SignatureParams.XMLDSigType, this.signatureParams);
                            break;
                    }

                    break;
                default:
                    // Signature types without their own case sign a short fixed ASCII text with no
                    // extra parameters.
                    dataToSign = System.Text.Encoding.ASCII.GetBytes("Simple Text 2 Sign");
                    signCert = this.GetCertificate(certificates);
                    break;
            }

            return (dataToSign, signCert, signatureParamsList);
        }

        /// <summary>
        /// Chooses the certificate without checking its key type: with certId -1 it takes the first
        /// certificate marked IsDefault, or else the last one in the list; otherwise it takes the
        /// first with a matching ID. Either way an empty result throws with the test user's name.
        /// </summary>
        private DSSCertificate GetCertificate(IList<DSSCertificate> certificates)
        {
            DSSCertificate signCert;
            if (this.certId == -1)
            {
                var defaultCerts = certificates.Where(c => c.IsDefault).ToArray();
                signCert = defaultCerts.Length > 0 ? defaultCerts[0] : certificates.LastOrDefault();

                if (null == signCert)
                    throw new InvalidOperationException(string.Format(Resources.MissingUserCertificatesError, ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName))));
            }
            else
            {
                signCert = certificates.FirstOrDefault(c => c.ID == this.certId);

                if (null == signCert)
                    throw new InvalidOperationException(string.Format(Resources.MissingUserCertificatesWithIdError, ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName)),
                                                                      this.certId));
            }

            return signCert;
        }

        /// <summary>
        /// Scans the list in order and returns the first certificate whose public key algorithm OID
        /// equals expectedOid; when certId is set, only certificates with that ID are checked. Each
        /// certificate is decoded from Base64 DER into an X509Certificate2, which is disposed after
        /// the comparison.
        /// </summary>
        private DSSCertificate GetCertificate(IList<DSSCertificate> certList, string expectedOid)
        {
            foreach (var cert in certList)
            {
                if (this.certId == -1 || cert.ID == this.certId)
                {
                    using (X509Certificate2 x509 = new X509Certificate2(Convert.FromBase64String(cert.CertificateBase64)))
                        if (x509.PublicKey.Oid.Value == expectedOid)
                            return cert;
                }
            }

            // The error message depends on whether a specific certificate id was requested.
            if (this.certId == -1)
                throw new InvalidOperationException(string.Format(Resources.MissingUserCertificateOfTypeError,
                    ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName)), expectedOid));

            throw new InvalidOperationException(string.Format(Resources.MissingUserCertificateOfTypeAndIdError,
                ContainerSettings.ContainerParams.GetStringValue(nameof(TestParamsNames.TestUserName)), this.certId, expectedOid));
        }

        private void SignatureTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // The status is set before the list is rebuilt; setting SelectedIndex below fires the
            // parameter handler, which marks the status Changed again.
            this.statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
            switch (this.signatureTypeComboBox.SelectedItem.ToString())
            {
                case nameof(SignatureType.XMLDSig):
                    this.signatureParamsComboBox.Items.Clear();
                    this.signatureParamsComboBox.Items.Add("XMLEnveloped");
                    this.signatureParamsComboBox.Items.Add("XMLEnveloping");
                    this.signatureParamsComboBox.Items.Add("XMLTemplate");
                    this.signatureParamsComboBox.Items.Add("XMLTemplate 2012_256");
                    this.signatureParamsComboBox.Items.Add("XMLTemplate 2012_512");
                    // Choosing index 0 fires SignatureParamsComboBoxSelectedIndexChanged, which
                    // enables or disables the TSP box for that first choice.
                    this.signatureParamsComboBox.SelectedIndex = 0;
                    this.signatureParamsComboBox.Enabled = true;
                    break;
                case nameof(SignatureType.CAdES):

                    this.signatureParamsComboBox.Items.Clear();
                    this.signatureParamsComboBox.Items.Add("BES");
                    this.signatureParamsComboBox.Items.Add("XLT1");
                    this.signatureParamsComboBox.Items.Add("T");
                    this.signatureParamsComboBox.SelectedIndex = 0;
                    this.signatureParamsComboBox.Enabled = true;
                    break;
                case nameof(SignatureType.PDF):
                    this.signatureParamsComboBox.Items.Clear();
                    this.signatureParamsComboBox.Items.Add("CAdEST");
                    this.signatureParamsComboBox.Items.Add("CAdES XLT1");
                    this.signatureParamsComboBox.Items.Add("CMS");
                    this.signatureParamsComboBox.SelectedIndex = 0;
                    this.signatureParamsComboBox.Enabled = true;
                    break;
                case nameof(SignatureType.GOST3410):
                case nameof(SignatureType.MSOffice):
                case nameof(SignatureType.CMS):
                    // Clearing the selection before the items fires the parameter handler with a
                    // null item, which empties and disables the TSP box.
                    this.signatureParamsComboBox.SelectedItem = null;
                    this.signatureParamsComboBox.Items.Clear();
                    this.signatureParamsComboBox.Enabled = false;
                    break;
            }
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            // The TSP address is checked only while its box is enabled, that is, only for choices
            // that use a timestamp service; it must be an absolute http or https URI.
            if (this.tspAddressTextBox.Enabled)
            {
                Uri tspAddressValue;

                if (!(Uri.TryCreate(this.tspAddressTextBox.Text, UriKind.Absolute, out tspAddressValue) &&
                      (tspAddressValue.Scheme == Uri.UriSchemeHttp || tspAddressValue.Scheme == Uri.UriSchemeHttps)))
                {
                    System.Windows.Forms.MessageBox.Show(Resources.WrongTspAddress, Resources.ErrorMessageBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            ITestNode node = (ITestNode)((View)this.ParentFormView).ScopeNode;

            // A new configuration replaces the saved one as a whole, so an entry left out below is
            // dropped from the saved settings.
            TestConfiguration test = new TestConfiguration();

            test.TestName = node.GetName();
            test.TestType = this.GetConfigurationTypeName();
            test.TestParams.Add(TypeParamStringName, this.signatureTypeComboBox.SelectedItem.ToString());

            if (this.signatureParamsComboBox.SelectedItem != null)
                test.TestParams.Add(SignatureParamName, this.signatureParamsComboBox.SelectedItem.ToString());

            // Empty fields are left out, so on the next load TryGetStringValueFromConfig falls
            // back to its default and the control stays empty.
            if (this.tspAddressTextBox.Text != "")
                test.TestParams.Add(TspAddressParamName, this.tspAddressTextBox.Text.Trim());

            if (this.certIdTextBox.Text != "")
                test.TestParams.Add(CertIdParamName, this.certIdTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            // The status is marked Saved before the node receives the new configuration.
            node.LoadTestData(test);
        }

        private void SignatureParamsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.signatureParamsComboBox.SelectedItem != null)
            {
                // Only the choices that use a timestamp service enable the TSP box: "CAdEST", "T",
                // "XLT1" and "CAdES XLT1". Every other choice, or no choice, clears and disables
                // it, so its address is not saved.
                switch (this.signatureParamsComboBox.SelectedItem.ToString())
                {
                    case "CAdEST":
                    case "T":
                    case "XLT1":
                    case "CAdES XLT1":
                        this.tspAddressTextBox.Enabled = true;
                        break;
                    default:
                        this.tspAddressTextBox.Text = "";
                        this.tspAddressTextBox.Enabled = false;
                        break;
                }
            }
            else
            {
                this.tspAddressTextBox.Text = "";
                this.tspAddressTextBox.Enabled = false;
            }

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Any edit, including text set by LoadData or cleared by the parameter handler, marks the
        /// settings as Changed.
        /// </summary>
        private void TspAddressTextBoxTextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        /// <summary>
        /// Editing the certificate id also marks the settings as Changed; the text is not checked
        /// here.
        /// </summary>
        private void certIdTextBox_TextChanged(object sender, EventArgs e)
        {
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }
    }
}
