/*
 * Builds WCF clients for a sign service that accepts a token issued by a WS-Trust security token
 * service. In the WS-HTTP subclass, CreateChannelFactory does the setup. It downloads metadata
 * from both services' mex addresses and picks an endpoint of each by URI suffix. It then builds
 * the token-service factory with the user name and password, issues one token and prepares the
 * sign-service factory. GetChannel creates and caches a sign channel that carries that token.
 * CloseChannel closes or aborts the cached channel and clears it, so the next GetChannel builds a
 * new one.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using NortaVio.DSS.Common.MetadataLoader;
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.WSTrust;

namespace NortaVio.DSS.MonitoringTool.Tester.Channels
{
    public abstract class DssChannelBase : IDssChannelFactory
    {
        /// <summary>
        /// The settings dictionary last passed to CreateChannelFactory.
        /// </summary>
        protected Dictionary<string, string> Settings { get; set; }

        protected ChannelFactory<ISignService> ChannelFactory { get; set; }

        /// <summary>
        /// Cached by GetChannel. CloseChannel sets it back to null, so the next GetChannel creates
        /// a fresh channel from the same factory and token.
        /// </summary>
        protected ISignService Channel { get; set; }

        // Kept in a field of its base type: a runtime without WIF (Mono) can then still load this class and
        // its subclasses, and fails only where the WCF path uses the factory.
        private ChannelFactory stsChannelFactory;

        /// <summary>
        /// Casts on each read. The setter only accepts the derived type and a null field casts to
        /// null, so the cast can only yield that type or null.
        /// </summary>
        protected DSSWSTrustChannelFactory StsChannelFactory { get { return (DSSWSTrustChannelFactory)stsChannelFactory; } set { stsChannelFactory = value; } }

        protected ServiceEndpointCollection SsEndpoints { get; set; }

        /// <summary>
        /// Issued once in CreateChannelFactory and handed to every channel GetChannel creates.
        /// TakeToken replaces it, but only channels created afterwards get the new token.
        /// </summary>
        protected SecurityToken SecurityToken { get; set; }

        public abstract ISignService GetChannel();

        /// <summary>
        /// The base class has no verification channel. A subclass must override this before it is
        /// called.
        /// </summary>
        public virtual IVerificationService GetSvsChannel()
        {
            throw new NotImplementedException();
        }

        public abstract void CreateChannelFactory(Dictionary<string, string> settings, string userName,
                                                  string password);

        /// <summary>
        /// A CommunicationException during close is already turned into an abort inside
        /// CloseChannelInternal. Only a timeout reaches here: the channel is aborted and the
        /// exception rethrown. Either way the finally block drops the cached channel.
        /// </summary>
        public virtual void CloseChannel()
        {
            var channelObj = Channel as ICommunicationObject;
            try
            {
                CloseChannelInternal(channelObj);
            }
            catch (TimeoutException)
            {
                channelObj.Abort();
                throw;
            }
            finally
            {
                Channel = null;
            }

        }
        #region .: Internal :.
        /// <summary>
        /// Sends the service address through CreateMexAddress and reads Endpoints from the loader
        /// only after CreateConfig has run on it.
        /// </summary>
        protected ServiceEndpointCollection LoadMetadata(string serviceAddress)
        {
            var mexAddress = CreateMexAddress(serviceAddress);
            var metadata = new ServiceMetadataLoader
            {
                ServiceMetadataAddress = mexAddress,
            };
            metadata.CreateConfig();
            return metadata.Endpoints;
        }

        /// <summary>
        /// Формирует адрес мета данных.
        /// </summary>
        /// <param name="serviceAddress">Адрес сервиса.</param>
        /// <returns>Адрес мета данных сервиса.</returns>
        /// <exception cref="System.ArgumentNullException">serviceAddress</exception>
        private string CreateMexAddress(string serviceAddress)
        {
            var result = serviceAddress;
            if (string.IsNullOrEmpty(result))
            {
                throw new ArgumentNullException("serviceAddress");
            }
            if (!result.EndsWith("/"))
            {
                result = result + "/";
            }
            result = result + "mex";
            return result;
        }

        /// <summary>
        /// Does nothing for null or an already closed object. A CommunicationException from Close,
        /// which includes closing a faulted object, is answered with Abort so the object is still
        /// released. A TimeoutException is not caught and goes to the caller.
        /// </summary>
        protected void CloseChannelInternal(ICommunicationObject channelObj)
        {
            if (channelObj == null ||
                channelObj.State == CommunicationState.Closed)
            {
                return;
            }
            try
            {
                channelObj.Close();
            }
            catch (CommunicationException)
            {
                channelObj.Abort();
            }
        }

        /// <summary>
        /// Has the shape of a TimerCallback. It issues a new token with the STS factory's
        /// credentials and closes that STS channel right away.
        /// </summary>
        protected void TakeToken(object state)
        {
            var stsChannel = (DSSWSTrustChannel)StsChannelFactory.CreateChannel();
            SecurityToken = stsChannel.Issue();
            CloseChannelInternal(stsChannel);
        }
        #endregion
    }

    /// <summary>
    /// Sign-service client over WS-HTTP bindings. Both factories come from downloaded metadata, not
    /// from application configuration.
    /// </summary>
    public class DssWsHttpChannel : DssChannelBase
    {
        public override void CreateChannelFactory(Dictionary<string, string> settings, string userName, string password)
        {
            Settings = settings;
            var ssAddress = settings.GetSsAddress();
            SsEndpoints = LoadMetadata(ssAddress);
            // A suffix-matched endpoint is taken from each service's metadata. Because any URI
            // ends with an empty string, an empty StsEndpoint or SsEndpoint setting selects the
            // first endpoint.
            var stsMetadata = LoadMetadata(settings.GetStsAddress());

            // Запоминаем конечную точку сервиса выдачи токена (Security Token Service)
            var stsServiceEndpoint = stsMetadata.Where(endpoint => endpoint.Address.Uri.AbsoluteUri.EndsWith(
                settings.GetStringValue("StsEndpoint"))).FirstOrDefault();

            if (stsServiceEndpoint == null)
            {
                throw new InvalidOperationException("Конечная точка sts не найдена");
            }
            // Формируем фабрику для конечной точки сервиса sts
            StsChannelFactory = new DSSWSTrustChannelFactory(stsServiceEndpoint.Binding, stsServiceEndpoint.Address);
            StsChannelFactory.Credentials.UserName.UserName = userName;
            StsChannelFactory.Credentials.UserName.Password = password;
            var appliesTo = settings.GetStringValue("AppliesTo");
            // Without an AppliesTo setting the scope is built from the sign-service application
            // name, e.g. "SignServer" gives "urn:nortavio:dss:signserver:SignServer".
            StsChannelFactory.AppliesTo = string.IsNullOrEmpty(appliesTo) ? "urn:nortavio:dss:signserver:"
                                              + settings.GetSsApplicationName() : appliesTo;

            var serviceEndpoint = SsEndpoints.Where(
                endpoint => endpoint.Address.Uri.AbsoluteUri.EndsWith(
                    settings.GetStringValue("SsEndpoint"))).FirstOrDefault();

            if (serviceEndpoint == null)
            {
                throw new InvalidOperationException("Конечная точка ss не найдена");
            }
            // если получение метаданных осуществлялось через другое имя хоста, устранить несоответствие
            var trueAddress = new Uri(settings.GetSsAddress());
            EndpointAddress newEndpointAddress;
            if (!serviceEndpoint.Address.Uri.Host.Equals(trueAddress.Host))
            {
                newEndpointAddress = new EndpointAddress(
                       new Uri(
                           serviceEndpoint.Address.Uri.AbsoluteUri.Replace(
                               serviceEndpoint.Address.Uri.Host,
                               trueAddress.Host)),
                                  serviceEndpoint.Address.Identity, serviceEndpoint.Address.Headers.ToArray());
            }
            else
            {
                newEndpointAddress = serviceEndpoint.Address;
            }


            var newEndPoint = new ServiceEndpoint(serviceEndpoint.Contract, serviceEndpoint.Binding, newEndpointAddress);

            // Quotas are raised only for WS-HTTP binding types. Any other binding keeps the quotas
            // from the metadata.
            var httpBinding = newEndPoint.Binding as WSHttpBindingBase;

            if (httpBinding != null)
            {
                httpBinding.MaxReceivedMessageSize = 20971520;    // 20Мб
                httpBinding.ReaderQuotas.MaxArrayLength = 1638400;
            }

            // Формируем фабрику для конечной точки сервиса ss
            ChannelFactory = new ChannelFactory<ISignService>(newEndPoint.Binding, newEndPoint.Address);
            ChannelFactory.Credentials.SupportInteractive = false;
            ChannelFactory.Credentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
            ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                X509CertificateValidationMode.ChainTrust;
            ChannelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication =
                new X509ServiceCertificateAuthentication();
            ChannelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication.CertificateValidationMode =
                X509CertificateValidationMode.ChainTrust;
            ChannelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication.RevocationMode =
                X509RevocationMode.NoCheck;
            // После создания фабрики можно получить от нее токен и диспозить
            // он не должен меняться
            var stsChannel = (DSSWSTrustChannel)StsChannelFactory.CreateChannel();
            SecurityToken = stsChannel.Issue();
            CloseChannelInternal(stsChannel);
        }

        public override ISignService GetChannel()
        {
            if (Channel == null)
            {
                // CreateChannelFactory must have run first, because it sets both the factory and
                // the token used here.
                Channel = ChannelFactory.CreateChannelWithIssuedToken(SecurityToken);
            }
            return Channel;
        }
    }
}
