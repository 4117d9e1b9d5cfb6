using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.IdentityModel;

using System.IdentityModel.Protocols.WSTrust;
using NortaVio.DSS.Common.WIF.WSTrust;

namespace NortaVio.DSS.WSTrust
{
    /// <summary>
    /// Функция, используемая для запроса одноразового пароля
    /// </summary>
    /// <param name="message">Требуемый текст</param>
    /// <returns>Одноразовый пароль</returns>
    public delegate String OtpCallbackDelegate(String message);

    /// <summary>
    /// Класс предназначен для запроса токенов ардора по стандарту WS-Trust spec 1.3 с поддержкой алгоритма gost
    /// </summary>
    public class DSSWSTrustChannelFactory : WSTrustChannelFactory
    {
        #region methods
        /// <summary>
        /// Конструкторы класса <see cref="DSSWSTrustChannelFactory" />
        /// </summary>
        #region constructors
        public DSSWSTrustChannelFactory()
        {
            // Every constructor calls Initialize, so every channel this factory creates uses the
            // DSS serializers, whatever binding or configuration it was given.
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(Binding binding)
            : base(binding)
        {
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(ServiceEndpoint endpoint)
            : base(endpoint)
        {
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(Binding binding, string remoteAddress)
            : base(binding, remoteAddress)
        {
            this.Initialize();
        }

        public DSSWSTrustChannelFactory(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
            this.Initialize();
        }
        #endregion

        #region overrides
        protected override WSTrustChannel CreateTrustChannel(IWSTrustChannelContract innerChannel, TrustVersion trustVersion, WSTrustSerializationContext context, WSTrustRequestSerializer requestSerializer, WSTrustResponseSerializer responseSerializer)
        {
            // AppliesTo and OtpCallback are read when each channel is created. Changing them later
            // does not affect channels that already exist. A null AppliesTo makes the channel
            // constructor throw ArgumentNullException.
            return new DSSWSTrustChannel(this, innerChannel, trustVersion, context, requestSerializer, responseSerializer, AppliesTo, this.OtpCallback);
        }
        #endregion
        #endregion
        #region ДОП. члены класса (их код и содержимое его не определяют).
       
        /// <summary>
        /// Предназначено для инициализации экземпляров DSS-специфичных сериализаторов сообщений 
        /// и устанавливает значения по умолчанию
        /// </summary>
        private void Initialize()
        {
            // Replaces the default WS-Trust 1.3 serializers with the DSS ones. These produce the
            // DSSRequestSecurityTokenResponse instances that the channel's challenge loop depends
            // on.
            this.WSTrustResponseSerializer = new DSSWSTrust13ResponseSerializer();
            this.WSTrustRequestSerializer = new DSSWSTrust13RequestSerializer();
        }
        #endregion
        #region properties
        /// <summary>
        /// Passed to each new channel. A null value is allowed until the issuer sends a challenge;
        /// at that point the channel throws InvalidOperationException.
        /// </summary>
        public OtpCallbackDelegate OtpCallback { get; set; }

        /// <summary>
        /// Конечная точка сервиса, для которой будет запрошен токен. Это должна быть конечная точка, 
        /// сконфигурированная на идентификацию с использованием связки сервер-сервер
        /// </summary>
        public string AppliesTo { get; set; }


        #endregion
    }
}
