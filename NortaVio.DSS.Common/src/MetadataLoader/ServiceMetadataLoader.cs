/*
 * Fetches a service's metadata over WS-MetadataExchange, falling back to an HTTP GET of the WSDL
 * for plain http addresses, imports its endpoints and bindings, and manages the WCF configuration
 * they are written into. CreateConfig fills Endpoints and Bindings, and CreateConfigInternal needs
 * both, because it feeds each endpoint to a ServiceContractGenerator over the lazily opened
 * Configuration. Before an endpoint is generated, a federated binding gets its issuer's binding,
 * which is found by loading the issuer's own metadata. Save writes the configuration, strips the
 * attributes listed in badAttributesDict from the written XML and refreshes system.serviceModel,
 * all under one process-wide lock.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;
using System.Configuration;
using System.ServiceModel.Security.Tokens;
using System.Xml;
using System.Web.Configuration;



namespace NortaVio.DSS.Common.MetadataLoader
{
    public class ServiceMetadataLoader
    {
        /// <summary>
        /// Static, so Save calls from every instance in the process are serialized, not just calls
        /// on one loader.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Cache behind the Configuration property; null means the next read opens the file again.
        /// </summary>
        private Configuration cfg = null;

        /// <summary>
        /// Maps an XPath, relative to the configuration root element, to the name of an attribute
        /// that CleanUpBadAttributes removes from every matching node after a save. The * step
        /// matches any binding collection element, such as wsHttpBinding or customBinding.
        /// </summary>
        private Dictionary<string, string> badAttributesDict = new Dictionary<string, string>
        {
            { "system.serviceModel/bindings/*/binding/security", "protectTokens" },
            { "system.serviceModel/bindings/*/binding/security/issuedTokenParameters", "useStrTransform" },
        }; 

        public Configuration Configuration
        {
            get
            {
                if (cfg != null)
                    return cfg;

                // With no explicit path, the web.config at the application root (~) is opened and
                // cached.
                if (String.IsNullOrEmpty(ConfigurationPath))
                {
                    cfg = WebConfigurationManager.OpenWebConfiguration("~");
                    return cfg;

                }


                // Otherwise the given file is opened as a standalone exe configuration, with no
                // per-user levels merged in.
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = this.ConfigurationPath;
                this.cfg = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                return cfg;
            }
            // Assigning null drops the cached object so the next read reloads it from disk.
            set { cfg = value; }
        }

        /// <summary>
        /// Read by CreateConfigInternal to rename generated endpoint contracts, so it must be set
        /// before that runs.
        /// </summary>
        public ContractDescription ClientContract { get; set; }

        public string ConfigurationPath { get; set; }

        public string ServiceMetadataAddress { get; set; }

        /// <summary>
        /// Set by CreateConfig and null until then; Bindings follows the same rule.
        /// </summary>
        public ServiceEndpointCollection Endpoints { get; private set; }

        public Collection<Binding> Bindings { get; private set; }

        public bool IsServiceConfigured
        {
            get
            {
                var cfc = ServiceModelSectionGroup.GetSectionGroup(this.Configuration);
                // True only when there is at least one binding collection and at least one client
                // endpoint.
                if (cfc.Bindings.BindingCollections.Count > 0 && cfc.Client.Endpoints.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Downloads metadata from ServiceMetadataAddress and replaces Endpoints and Bindings; the
        /// configuration itself is not changed.
        /// </summary>
        public void CreateConfig()
        {
            ServiceEndpointCollection endpoints;
            Collection<Binding> bindings;
            LoadMetadata(this.ServiceMetadataAddress, out endpoints, out bindings);
            this.Endpoints = endpoints;
            this.Bindings = bindings;
        }

        public void Save()
        {
            // Order matters: the cleanup edits the file that Save just wrote, and RefreshSection
            // makes ConfigurationManager reread system.serviceModel from that edited file.
            lock (ServiceMetadataLoader._lock)
            {
                this.Configuration.Save();
                CleanUpBadAttributes();
                ConfigurationManager.RefreshSection("system.serviceModel");
            }
        }

        private void CleanUpBadAttributes()
        {
            var configDocument = new XmlDocument();
            // Reads the file on disk rather than the in-memory configuration, which is why it has
            // to run after Configuration.Save.
            configDocument.Load(this.Configuration.FilePath);

            bool modified = false;
            foreach (var badAttKey in badAttributesDict.Keys)
            {
                XmlNodeList xmlNodeList = null;
                // Each key starts with system.serviceModel, so it only matches when the root
                // element is the context. Every top-level node is tried as the context until one
                // of them yields matches.
                foreach (var xmlNode in configDocument.ChildNodes)
                {
                    xmlNodeList = ((XmlNode)xmlNode).SelectNodes(badAttKey);
                    if (null != xmlNodeList && xmlNodeList.Count > 0)
                        break;
                }

                // If no context produced a match, the key is skipped.
                if (null != xmlNodeList && xmlNodeList.Count > 0)
                {
                    foreach (var xmlNode in xmlNodeList)
                    {
                        if (!(xmlNode is XmlNode))
                            continue;

                        var xmlNode2 = (XmlNode)xmlNode;

                        var xmlAttribute = xmlNode2.Attributes[badAttributesDict[badAttKey]];
                        if (null != xmlAttribute)
                        {
                            xmlNode2.Attributes.Remove(xmlAttribute);
                            modified = true;
                        }
                    }
                }
            }

            // The file is rewritten only when an attribute was actually removed. The cached
            // configuration is then dropped, because it no longer matches the file.
            if (modified)
            {
                configDocument.Save(this.Configuration.FilePath);
                this.Configuration = null;
            }

        }

        /// <summary>
        /// Empties the bindings and client endpoints in memory only; Save must follow to persist
        /// the change.
        /// </summary>
        private void ClearConfiguration()
        {
            var cfc = ServiceModelSectionGroup.GetSectionGroup(this.Configuration);
            cfc.Bindings.BindingCollections.Clear();
            cfc.Client.Endpoints.Clear();
        }

        /// <summary>
        /// Looks up each imported binding's runtime type name, for example WSHttpBinding, in the
        /// bindings section. It returns false on the first lookup that throws, and true when
        /// Bindings is null or every lookup succeeds.
        /// </summary>
        private bool ValidateServiceModelConfiguration()
        {
            var svcModelSecGroup = ServiceModelSectionGroup.GetSectionGroup(this.Configuration);
            if (null != Bindings)
                foreach (Binding binding in this.Bindings)
                {
                    try
                    {
                        var bindingElement = svcModelSecGroup.Bindings[binding.GetType().Name];
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                }

            return true;
        }

        /// <summary>
        /// Creates an exchange client suited to the address scheme and requests metadata.
        /// WsdlImporter then turns the returned metadata set into endpoints and bindings.
        /// </summary>
        private static void LoadMetadata(string mexAddress, out ServiceEndpointCollection endpoints, out Collection<Binding> bindings)
        {
            EndpointAddress epr = new EndpointAddress(mexAddress);
            MetadataExchangeClient metadataExchangeClient = CreateMetadataExchangeClient(epr);
            MetadataSet metadataSet = null;
            try
            {
                metadataSet = metadataExchangeClient.GetMetadata(epr);
            }
            catch (Exception)
            {
                // Any failure on an http address is retried as a plain HTTP GET of the same URI;
                // failures on other schemes, https included, are rethrown unchanged.
                var mexUri = new Uri(mexAddress);
                if (0 != String.Compare(mexUri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase))
                    throw; // That's not the problem

                metadataExchangeClient = new MetadataExchangeClient(new Uri(mexAddress), MetadataExchangeClientMode.HttpGet);
                metadataSet = metadataExchangeClient.GetMetadata();
            }

            var wsdlImporter = new WsdlImporter(metadataSet);
            endpoints = wsdlImporter.ImportAllEndpoints();
            bindings = wsdlImporter.ImportAllBindings();
        }

        private Configuration CreateConfigInternal()
        {
            // The generator writes endpoint and binding elements into the cached Configuration and
            // iterates Endpoints, so CreateConfig must have run first.
            ServiceContractGenerator serviceContractGenerator = new ServiceContractGenerator(this.Configuration);
            foreach (ServiceEndpoint serviceEndpoint in this.Endpoints)
            {
                // An endpoint without a binding skips issuer resolution but is still generated.
                if (null != serviceEndpoint.Binding)
                    TryConstructFullBinding(serviceEndpoint);

                serviceContractGenerator.GenerateServiceEndpoint(serviceEndpoint, out ChannelEndpointElement endpointElement);
            }

            // Rename client contract
            foreach (ChannelEndpointElement element in ServiceModelSectionGroup.GetSectionGroup(serviceContractGenerator.Configuration).Client.Endpoints)
            {
                // Substring test: with ClientContract.ConfigurationName "Ns.IService", an element
                // whose contract is "IService" is renamed to "Ns.IService", and so is any other
                // element whose contract text occurs inside that name.
                if (this.ClientContract.ConfigurationName.Contains(element.Contract))
                    element.Contract = this.ClientContract.ConfigurationName;
            }

            return serviceContractGenerator.Configuration;
        }

        /// <summary>
        /// Walks the imported bindings whose Name equals the endpoint's binding name. A binding
        /// that carries issued-token parameters with an issuer metadata address but no issuer
        /// binding gets the issuer's metadata loaded and its binding for the issuer address
        /// attached, and the endpoint is switched to that binding object.
        /// </summary>
        private void TryConstructFullBinding(ServiceEndpoint se)
        {
            foreach (var b in this.Bindings)
            {
                if (b.Name != se.Binding.Name)
                    continue;

                IssuedSecurityTokenParameters issuedTokenParameters;
                if (TryFindInnerBinding(b, out issuedTokenParameters) && null == issuedTokenParameters.IssuerBinding && null != issuedTokenParameters.IssuerMetadataAddress)
                {
                    // load the issuer metadata
                    ServiceEndpointCollection endpoints;
                    Collection<Binding> bindings;
                    LoadMetadata(issuedTokenParameters.IssuerMetadataAddress.Uri.AbsoluteUri, out endpoints, out bindings);
                    // An issuer that exposes no bindings cannot supply one, so resolution stops
                    // with NotSupportedException.
                    if (0 == bindings.Count)
                        throw new NotSupportedException();

                    var issuerBinding = FindEndpointBinding(issuedTokenParameters.IssuerAddress, endpoints, bindings);
                    SetResolvedInnerBinding(b, issuerBinding);
                    se.Binding = b;
                }
            }
        }

        private Binding FindEndpointBinding(EndpointAddress endpointAddress, ServiceEndpointCollection endpointsColl, Collection<Binding> bindingsColl)
        {
            foreach (var se in endpointsColl)
            {
                if (se.Address.Uri.AbsolutePath != endpointAddress.Uri.AbsolutePath)
                    continue;

                if (null == se.Binding)
                    return null;

                foreach (var b in bindingsColl)
                    if (b.Name == se.Binding.Name)
                        return b;
            }

            return null;
        }

        /// <summary>
        /// Gives the issued-token parameters of a federation binding, or of a custom binding whose
        /// security element has exactly one endpoint supporting token, either signed-encrypted or
        /// endorsing, and no signed or signed-endorsing tokens. Any other shape, a custom binding
        /// with no security element, or a token that is not an issued token gives false.
        /// </summary>
        private bool TryFindInnerBinding(Binding b, out IssuedSecurityTokenParameters issuedTokenParameters)
        {
            issuedTokenParameters = null;
            // If You wish to support other bindings - add them here.
            if (b is WSFederationHttpBinding || b is WS2007FederationHttpBinding)
            {
                // For federation bindings this is a new object that copies the message security
                // values, so setting IssuerBinding on it would not reach the binding;
                // SetResolvedInnerBinding writes to the binding itself.
                issuedTokenParameters = new IssuedSecurityTokenParameters();
                issuedTokenParameters.IssuerAddress = ((WSFederationHttpBinding)b).Security.Message.IssuerAddress;
                issuedTokenParameters.IssuerMetadataAddress = ((WSFederationHttpBinding)b).Security.Message.IssuerMetadataAddress;
                issuedTokenParameters.IssuerBinding = ((WSFederationHttpBinding)b).Security.Message.IssuerBinding;
                return true;
            }

            if (!(b is CustomBinding))
                return false;

            var securityBindingElement = ((CustomBinding)b).Elements.Find<SecurityBindingElement>();
            if (null == securityBindingElement)
                return false;

            var endpointSuppTokenParams = securityBindingElement.EndpointSupportingTokenParameters;
            // Example: Signed 0, SignedEncrypted 1, Endorsing 0, SignedEndorsing 0 passes here and
            // the first branch below takes the signed-encrypted token. SignedEncrypted 1 with
            // Endorsing 1 also passes here, but it fits neither branch and ends with false.
            if (endpointSuppTokenParams.Signed.Count > 0 || 0 == endpointSuppTokenParams.SignedEncrypted.Count + endpointSuppTokenParams.Endorsing.Count || endpointSuppTokenParams.SignedEndorsing.Count > 0)
                return false;

            if (1 == endpointSuppTokenParams.SignedEncrypted.Count && 0 == endpointSuppTokenParams.Endorsing.Count)
            {
                issuedTokenParameters = endpointSuppTokenParams.SignedEncrypted[0] as IssuedSecurityTokenParameters;

                return null == issuedTokenParameters ? false : true;
            }

            if (1 == endpointSuppTokenParams.Endorsing.Count && 0 == endpointSuppTokenParams.SignedEncrypted.Count)
            {
                issuedTokenParameters = endpointSuppTokenParams.Endorsing[0] as IssuedSecurityTokenParameters;

                return null == issuedTokenParameters ? false : true;
            }

            return false;
        }

        /// <summary>
        /// Repeats TryFindInnerBinding's shape checks to reach the same token, then sets its
        /// IssuerBinding directly. Its caller only invokes it after TryFindInnerBinding returned
        /// true for b, and that is what makes the casts and the non-null token hold.
        /// </summary>
        private void SetResolvedInnerBinding(Binding b, Binding innerBinding)
        {
            if (b is WSFederationHttpBinding || b is WS2007FederationHttpBinding)
            {
                ((WSFederationHttpBinding)b).Security.Message.IssuerBinding = innerBinding;
                return;
            }

            var endpointSuppTokenParams = ((CustomBinding)b).Elements.Find<SecurityBindingElement>().EndpointSupportingTokenParameters;
            if (endpointSuppTokenParams.Signed.Count > 0 || 0 == endpointSuppTokenParams.SignedEncrypted.Count + endpointSuppTokenParams.Endorsing.Count || endpointSuppTokenParams.SignedEndorsing.Count > 0)
                return;

            if (1 == endpointSuppTokenParams.SignedEncrypted.Count && 0 == endpointSuppTokenParams.Endorsing.Count)
            {
                var issuedTokenParameters = endpointSuppTokenParams.SignedEncrypted[0] as IssuedSecurityTokenParameters;
                issuedTokenParameters.IssuerBinding = innerBinding;
                return;
            }

            if (1 == endpointSuppTokenParams.Endorsing.Count && 0 == endpointSuppTokenParams.SignedEncrypted.Count)
            {
                var issuedTokenParameters = endpointSuppTokenParams.Endorsing[0] as IssuedSecurityTokenParameters;
                issuedTokenParameters.IssuerBinding = innerBinding;
                return;
            }
        }

        /// <summary>
        /// Builds a metadata exchange client for http, https, net.tcp or net.pipe, each with a
        /// five-minute operation timeout; any other scheme throws NotSupportedException naming the
        /// address.
        /// </summary>
        private static MetadataExchangeClient CreateMetadataExchangeClient(EndpointAddress epr)
        {
            var eprScheme = epr.Uri.Scheme;
            if (0 == String.Compare(eprScheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)) // Uri.Scheme.Http
            {
                var mexHttpBinding = (WSHttpBinding)MetadataExchangeBindings.CreateMexHttpBinding();
                // 67108864 bytes is 64 × 1024 × 1024, the largest metadata response the client
                // will accept.
                mexHttpBinding.MaxReceivedMessageSize = 67108864L; // 64Mb

                var metadataExchangeClient = new MetadataExchangeClient(mexHttpBinding);
                metadataExchangeClient.OperationTimeout = TimeSpan.FromMinutes(5);
                return metadataExchangeClient;
            }

            if (0 == String.Compare(eprScheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)) // Uri.Scheme.Https
            {
                var mexHttpsBinding = (WSHttpBinding)MetadataExchangeBindings.CreateMexHttpsBinding();
                mexHttpsBinding.MaxReceivedMessageSize = 67108864L; // 64Mb

                var metadataExchangeClient = new MetadataExchangeClient(mexHttpsBinding);
                metadataExchangeClient.OperationTimeout = TimeSpan.FromMinutes(5);
                return metadataExchangeClient;
            }

            if (0 == String.Compare(eprScheme, Uri.UriSchemeNetTcp, StringComparison.OrdinalIgnoreCase)) // Uri.Scheme.NetTcp
            {
                // The TCP and named-pipe mex bindings are custom bindings, so the size limit is
                // set on their transport element instead.
                var mexTcpBinding = (CustomBinding)MetadataExchangeBindings.CreateMexTcpBinding();
                mexTcpBinding.Elements.Find<TcpTransportBindingElement>().MaxReceivedMessageSize = 67108864L; // 64Mb
                var metadataExchangeClient = new MetadataExchangeClient(mexTcpBinding);
                metadataExchangeClient.OperationTimeout = TimeSpan.FromMinutes(5);
                return metadataExchangeClient;
            }

            if (0 == String.Compare(eprScheme, Uri.UriSchemeNetPipe, StringComparison.OrdinalIgnoreCase)) // Uri.Scheme.NetPipe.
            {
                var mexNamedPipeBinding = (CustomBinding)MetadataExchangeBindings.CreateMexNamedPipeBinding();
                mexNamedPipeBinding.Elements.Find<NamedPipeTransportBindingElement>().MaxReceivedMessageSize = 67108864L;
                var metadataExchangeClient = new MetadataExchangeClient(mexNamedPipeBinding);
                metadataExchangeClient.OperationTimeout = TimeSpan.FromMinutes(5);
                return metadataExchangeClient;
            }

            throw new NotSupportedException(string.Format("Не удалось создать привязку для схемы {0}", epr.Uri.OriginalString));
        }
    }
}
