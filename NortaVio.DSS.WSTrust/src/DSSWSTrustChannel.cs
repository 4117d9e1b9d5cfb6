using System;
using System.IdentityModel.Protocols.WSTrust;
using System.IdentityModel.Tokens;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using NortaVio.DSS.Common.WIF.WSTrust;

namespace NortaVio.DSS.WSTrust
{
    /// <summary>
    /// Реализация канала клиента WS-Trust для DSS
    /// </summary>
    public class DSSWSTrustChannel : WSTrustChannel
	{
		/// <summary>
		/// Action URI stamped on every reply message this channel sends back to the issuer while
		/// answering a challenge.
		/// </summary>
		private const string IssueResponse = "http://docs.oasis-open.org/ws-sx/ws-trust/200512/RSTR/Issue";
		private readonly MessageVersion messageVersion;

        /// <summary>
        /// Функция, используемая для запроса одноразового пароля
        /// </summary>
        private OtpCallbackDelegate GetOTP;

		public DSSWSTrustChannel(WSTrustChannelFactory factory, 
			IWSTrustChannelContract inner, 
			TrustVersion trustVersion, 
			WSTrustSerializationContext context, 
			WSTrustRequestSerializer requestSerializer, 
			WSTrustResponseSerializer responseSerializer,
			OtpCallbackDelegate GetOTP = null)
			: base (factory, inner, trustVersion, context, requestSerializer, responseSerializer)
		{
			// Falls back to the default SOAP version when the factory has no endpoint, binding or
			// binding message version. The reply messages built in CreateResponse must use the
			// same version as the binding, or the issuer cannot parse them.
			this.messageVersion = MessageVersion.Default;
			if (factory.Endpoint != null && factory.Endpoint.Binding != null && factory.Endpoint.Binding.MessageVersion != null)
			{
				this.messageVersion = factory.Endpoint.Binding.MessageVersion;
			}

            this.GetOTP = GetOTP;
		}

        /// <summary>
        /// Создает экземпляр <see cref="DSSWSTrustChannel"/>.
        /// </summary>
        /// <param name="factory"><see cref="WSTrustChannelFactory"/> создается данный экземпляр. This parameter cannot be null.</param>
        /// <param name="inner">Внутренний канал contract, которую необходимо обернуть. This parameter cannot be null.</param>
        /// <param name="trustVersion">Версия спецификации WS-Trust, которую необходимо использовать.</param>
        /// <param name="context">Контекст сериализации, который будет использоваться при сериализации и десериализации WS-Trust запросов and ответов. This parameter cannot be null.</param>
        /// <param name="requestSerializer">Сериализатор WS-Trust для сообщений запросов. This parameter cannot be null.</param>
        /// <param name="responseSerializer">Сериализатор WS-Trust для сообщений ответа. This parameter cannot be null.</param>
        /// <param name="appliesTo">Параметр EndpointReference сервиса, для которого будет выпущен токен безопасности.</param>
        /// <param name="GetOTP">Делегат, используемый для запроса одноразового пароля.</param>
		public DSSWSTrustChannel(WSTrustChannelFactory factory, 
			IWSTrustChannelContract inner, 
			TrustVersion trustVersion, 
			WSTrustSerializationContext context, 
			WSTrustRequestSerializer requestSerializer, 
			WSTrustResponseSerializer responseSerializer,
            string appliesTo,
            OtpCallbackDelegate GetOTP = null)
			: base (factory, inner, trustVersion, context, requestSerializer, responseSerializer)
		{
            // Rejected before it reaches the EndpointReference constructor, so the caller gets an
            // exception that names the parameter. An empty string is not rejected here.
            if (appliesTo == null)
            {
                throw new ArgumentNullException(nameof(appliesTo));
            }

            this.messageVersion = MessageVersion.Default;
            if (factory.Endpoint != null && factory.Endpoint.Binding != null && factory.Endpoint.Binding.MessageVersion != null)
            {
                this.messageVersion = factory.Endpoint.Binding.MessageVersion;
            }

            this.GetOTP = GetOTP;
            // Stored as an EndpointReference so that every parameterless Issue overload can build
            // a request without the caller passing an address.
            this.AppliesTo = new EndpointReference(appliesTo);
        }

        /// <summary>
        /// Данное свойство указывает конечную точку, для которой будет запрашиваться
        /// токен. Данная конечная точка должна быть настроена на применения механизма связывания
        /// с идентификацией.
        /// </summary>
        public EndpointReference AppliesTo
        {
            get; set;
        }
        #region WS-Trust methods

        /// <summary>
        /// Wraps a challenge answer as a WS-Trust Issue response body, using the channel's own
        /// response serializer and serialization context. It is sent back through the Issue
        /// contract operation.
        /// </summary>
        protected Message CreateResponse(RequestSecurityTokenResponse response)
		{
			return Message.CreateMessage(this.messageVersion, IssueResponse, new WSTrustResponseBodyWriter(response, base.WSTrustResponseSerializer, base.WSTrustSerializationContext));
		}

		public override SecurityToken GetTokenFromResponse(RequestSecurityToken request, RequestSecurityTokenResponse response)
		{
			// A non-final response carries a challenge rather than a token, so null is returned
			// instead of letting the base class try to extract a token.
			if (response == null)
				throw new ArgumentNullException("response");

			if (!response.IsFinal)
				return null;

			return base.GetTokenFromResponse(request, response);
		}

		/// <summary>
		/// Single round trip. The out response keeps the issuer's original IsFinal value, so
		/// callers can tell whether a challenge is still pending.
		/// </summary>
		public override SecurityToken Issue(RequestSecurityToken rst, out RequestSecurityTokenResponse rstr)
		{
			// create the request message
			Message requestMessage = this.CreateRequest(rst, RequestTypes.Issue);
			
			// invoke the WS-Trust issue operation
			Message replyMessage = ((IWSTrustContract)this.Contract).Issue(requestMessage);

			// read the response
			rstr = this.ReadResponse(replyMessage);

			// if the response does not indicate that the security token request is completed, simply returns the response to caller
			bool isResponseFinal = rstr.IsFinal;
			// IsFinal is forced to true only for this call, so the override above does not return
			// null early. For a non-final response the base class therefore attempts extraction;
			// the flag is restored right afterwards.
			rstr.IsFinal = true;

			SecurityToken token = this.GetTokenFromResponse(rst, rstr);

			// Restoring the flag matters because the overloads that loop rely on rstr.IsFinal to
			// decide whether another challenge round is needed.
			rstr.IsFinal = isResponseFinal;

			return token;
		}

		/// <summary>
		/// One challenge round: sends the answer built from the previous response, reads the
		/// issuer's next response and returns a token only when that response is final. Otherwise
		/// it returns null and rrstr holds the next challenge.
		/// </summary>
		public SecurityToken Issue(RequestSecurityToken originalRst, RequestSecurityTokenResponse rstr, out RequestSecurityTokenResponse rrstr)
		{
			// create the response message
			var replyMessage = CreateResponse(rstr);

			// invoke the WS-Trust issue operation
			Message requestMessage = ((IWSTrustContract)this.Contract).Issue(replyMessage);

			// read the response
			rrstr = this.ReadResponse(requestMessage);

			// return the response token
			return GetTokenFromResponse(originalRst, rrstr);
		}


        /// <summary>
        /// Запрашивает токен безопасности по стандарту WS-Trust.
        /// Применение требует, чтобы был настроен <see cref="AppliesTo">свойство AppliesTo</see> для данного канала.
        /// </summary>
        /// <returns></returns>
        public SecurityToken Issue()
        {
            this.ValidateAppliesTo();
            RequestSecurityToken rst = CreateRequestSecurityToken(this.AppliesTo);
            return Issue(rst);
        }


        /// <summary>
        /// Запрашивает токен безопасности по стандарту WS-Trust.
        /// Применение требует, чтобы был настроен <see cref="AppliesTo">свойство AppliesTo</see> для данного канала.
        /// </summary>
        /// <param name="confirmationText"> Значение, содержащее текст подтверждения, который будет передан подписывающемуся с
        /// целью отображения предмета подписания сообщения.
        /// </param>
        /// <param name="formatted">Признак того, что текст подтверждения сообщения форматированный.</param>
        /// <returns></returns>
        public SecurityToken Issue(string confirmationText, bool formatted = false)
        {
            this.ValidateAppliesTo();
            RequestSecurityToken rst = CreateRequestSecurityToken(this.AppliesTo);
            rst.AdditionalContext = CreateAdditionalContext(confirmationText, formatted);
            return Issue(rst);
        }

        /// <summary>
        /// Запрашивает токен безопасности по стандарту WS-Trust.
        /// Применение требует, чтобы был настроен <see cref="AppliesTo">свойство AppliesTo</see> для данного канала.
        /// </summary>
        /// <param name="transactionID">Значение, идентифицирующее операцию по подписи, в рамках которой будет 
        /// использовано возвращаемое значение. Данное значение на самом деле является строковым представлением значения естественного ключа подписываемого сообщения.
        /// </param>
        /// <param name="confirmationText"> Значение, содержащее текст подтверждения, который будет передан подписывающемуся с
        /// целью отображения предмета подписания сообщения.
        /// </param>
        /// <param name="formatted">Признак того, что текст подтверждения сообщения форматированный.</param>
        /// <returns></returns>
        public SecurityToken Issue(string transactionID, string confirmationText, bool formatted = false)
        {

            // An empty transaction ID is rejected as well as null, both with
            // ArgumentNullException.
            if (string.IsNullOrEmpty(transactionID))
            {
                throw new ArgumentNullException(nameof(transactionID));
            }
            // The OTP callback is checked before any request is sent, because a transaction-bound
            // request is expected to lead to a challenge. The other overloads only fail once a
            // challenge actually arrives.
            if (this.GetOTP == null)
            {
                throw new ArgumentNullException("Не задана функция для запроса одноразового пароля");
            }

            this.ValidateAppliesTo();
            RequestSecurityToken rst = CreateRequestSecurityToken(this.AppliesTo);

            rst.AdditionalContext = CreateAdditionalContext(confirmationText, formatted);
            // The confirmation-text claim is added only for formatted text. Unformatted text
            // travels solely in AdditionalContext under its own URI.
            if (! string.IsNullOrEmpty(confirmationText))
            {
                // необходимо добавить claim на то, что был задан текст подтверждения. STS выделит его в отдельный тег
                if (formatted)
                {
                    rst.Claims.Add(new RequestClaim("http://dss.nortavio.ru/identity/claims/confirmationtext"));
                }
            }

            // The dialect is set after the optional confirmation-text claim has been added, so
            // that claim also ends up under this dialect.
            rst.Claims.Dialect = "http://docs.oasis-open.org/wsfed/authorization/200706/authclaims";
            rst.Claims.Add(new RequestClaim("http://dss.nortavio.ru/identity/claims/dsstransactionid", false, transactionID));
            // Requested with no value; the issuer is asked to supply the transaction expiry date
            // in the token.
            rst.Claims.Add(new RequestClaim("http://dss.nortavio.ru/identity/claims/dsstransactionexpiredate"));

            return Issue(rst);
        }


        /// <summary>
        /// Запрашивает токен безопасности по стандарту WS-Trust.
        /// Применение требует, чтобы был настроен <see cref="AppliesTo">свойство AppliesTo</see> для данного канала.
        /// </summary>
        /// <param name="transactionTokenId">Идентификатор транзакции, в рамках которой должен быть возвращен токен
        /// для ее подтверждения.
        /// </param>
        /// <returns></returns>
        public SecurityToken Issue(Guid transactionTokenId)
        {
            this.ValidateAppliesTo();
            RequestSecurityToken rst = CreateRequestSecurityToken(this.AppliesTo);
            rst.Claims.Dialect = "http://docs.oasis-open.org/wsfed/authorization/200706/authclaims";
            // The Guid is sent in its default "D" string form, for example 32 hex digits in
            // 8-4-4-4-12 groups.
            rst.Claims.Add(new RequestClaim("http://dss.nortavio.ru/identity/claims/dsstransactiontokenid", false, transactionTokenId.ToString()));
            rst.Claims.Add(new RequestClaim("http://dss.nortavio.ru/identity/claims/dsstransactionexpiredate"));
            return Issue(rst);
        }

        /// <summary>
        /// Запрашивает токен безопасности, используя указанный пользователем запрос <paramref name="rst">RequestSecurityToken</paramref>
        ///
        /// </summary>
        /// <param name="rst"></param>
        /// <returns></returns>
        public override SecurityToken Issue(RequestSecurityToken rst)
        {
            RequestSecurityTokenResponse rstr = null;
            this.Issue(rst, out rstr);

            // Repeats challenge rounds until the issuer marks a response final. There is no round
            // limit; the loop ends only on a final response, a response of another type, or an
            // exception from the callback or the transport.
            while (! rstr.IsFinal)
            {
                // Only DSS responses carry a challenge this code can answer. Any other type leaves
                // the loop, and GetTokenFromResponse then returns null if that response is not
                // final.
                if (!(rstr is DSSRequestSecurityTokenResponse))
                {
                    break; // ответ пришел не от ardmor => выходим (делаем попытку выпустить маркер). Это скорее всего STS ADFS
                }

                if (this.GetOTP == null)
                {
                    throw new InvalidOperationException("Не задан callback метод для ввода одноразового пароля");
                }

                DSSRequestSecurityTokenResponse responseForChallenge = this.ProcessResponse((DSSRequestSecurityTokenResponse)rstr);
                // The original rst is passed each round so that the final token is matched against
                // the request that started the exchange.
                Issue(rst, responseForChallenge, out rstr);
            }
            return GetTokenFromResponse(rst, rstr);
        }

        /// <summary>
        /// Запрашивает токен безопасности, используя указанный пользователем запрос <paramref name="rst">RequestSecurityToken</paramref>.
        /// Возвращаемый токен может содержать флаг необходимости квитирования. При необходимости квитирования необходимо
        /// отправить соответствующий запрос квитирования.
        /// </summary>
        /// <param name="rst"></param>
        /// <param name="confirmationRequired">true - требуется квитирование. false - токен выпущен без квитирования.</param>
        /// <returns></returns>
        public SecurityToken Issue(RequestSecurityToken rst, out bool confirmationRequired)
        {
            RequestSecurityTokenResponse rstr = null;
            this.Issue(rst, out rstr);
            // True when the first response was not final, meaning at least one challenge round was
            // needed before the token was issued.
            confirmationRequired = !rstr.IsFinal;

            while (!rstr.IsFinal)
            {
                if (!(rstr is DSSRequestSecurityTokenResponse))
                {
                    break; // ответ пришел не от ardmor => выходим (делаем попытку выпустить маркер). Это скорее всего STS ADFS
                }

                if (this.GetOTP == null)
                {
                    throw new InvalidOperationException("Не задан callback метод для ввода одноразового пароля");
                }

                DSSRequestSecurityTokenResponse responseForChallenge = this.ProcessResponse((DSSRequestSecurityTokenResponse)rstr);
                Issue(rst, responseForChallenge, out rstr);
            }
            return GetTokenFromResponse(rst, rstr);
        }

        /// <summary>
        /// Создать пользовательский запрос <see cref="RequestSecurityToken">RequestSecurityToken</see> для получения токена безопасности по стандарту WS-Trust.
        /// </summary>
        /// <param name="appliesTo">Конечная точка, для которой будет запрашиваться токен.</param>
        /// <returns></returns>
        public static RequestSecurityToken CreateRequestSecurityToken(EndpointReference appliesTo)
        {
            var result = new RequestSecurityToken
            {
                RequestType = RequestTypes.Issue,
                AppliesTo = appliesTo,
                KeyType = KeyTypes.Symmetric,
                Entropy = new Entropy(256)
            };
            return result;
        }

        /// <summary>
        /// Создать пользовательский запрос <see cref="RequestSecurityToken">RequestSecurityToken</see> для получения токена безопасности по стандарту WS-Trust.
        /// </summary>
        /// <param name="appliesTo">Адрес сервиса, для которого будет запрашиваться токен.</param>
        /// <returns></returns>
        public static RequestSecurityToken CreateRequestSecurityToken(string appliesTo)
        {
            return CreateRequestSecurityToken(new EndpointReference(appliesTo));
        }

        #endregion
        #region members

        /// <summary>
        /// Builds the answer to one challenge response, calling GetOTP once for every text
        /// challenge, in order. Each answer is tied to its challenge by RefId.
        /// </summary>
        private DSSRequestSecurityTokenResponse ProcessResponse(DSSRequestSecurityTokenResponse response)
        {
            var result = new DSSRequestSecurityTokenResponse()
            {
                RequestType = RequestTypes.Issue,
                AppliesTo = response.AppliesTo
            };

            string challengeTitle = null;
            // A missing or empty title leaves challengeTitle null, and string.Format then writes
            // an empty first line.
            if (response.Challenge != null &&  response.Challenge.Title != null && !string.IsNullOrEmpty(response.Challenge.Title.Value))
            {
                challengeTitle = response.Challenge.Title.Value;
            }
            // response.Challenge is dereferenced here without the null check used for the title,
            // so a response with no Challenge throws NullReferenceException. An empty
            // TextChallenge array sends a reply with no ChallengeResponse.
            if (response.Challenge.TextChallenge != null && response.Challenge.TextChallenge.Length != 0)  // ардор должен прислать текстовый вопрос, типа введите одноразовый пароль
            {
                // Показать в интерфейсе пользователя информацию о вопросе и ответить
                var challenge = response.Challenge.TextChallenge;

                var respArr = new TextChallengeResponseType[challenge.Length];
                for (int i = 0; i < respArr.Length; i++)
                {
                    // Example: title "Confirm" and label "Code" give the prompt "Confirm\nCode\n".
                    var text = string.Format("{0}\n{1}\n", challengeTitle, challenge[i].Label);
                    var otp = GetOTP(text);
                    respArr[i] = new TextChallengeResponseType
                    {
                        RefId = challenge[i].RefID,
                        Value = otp
                    };
                }

                result.ChallengeResponse = new InteractiveChallengeResponseType
                {
                    TextChallengeResponse = respArr
                };
            }
            return result;
        }
        #endregion
        #region AdditionalContext context

        /// <summary>
        /// Функция, используемая для формирования параметра AdditionalContext, содержащего текст подтверждения
        /// </summary>
        /// <param name="confirmationText"> Значение, содержащее текст подтверждения, который будет передан подписывающемуся с
        /// целью отображения предмета подписания сообщения.
        /// </param>
        /// <param name="formatted">Признак того, что текст подтверждения сообщения форматированный.</param>
        public static AdditionalContext CreateAdditionalContext(string confirmationText, bool formatted)
        {
            AdditionalContext result = null;

            // Null or empty text yields null, which leaves the request with no AdditionalContext.
            if (!string.IsNullOrEmpty(confirmationText))
            {
                var uri = new Uri("http://dss.nortavio.ru/identity/confirmationtext/unformatted");
                if (formatted)
                {
                    // The formatted and unformatted URIs let the issuer tell the two kinds of text
                    // apart. The matching claim is added separately in Issue(transactionID, ...).
                    uri = new Uri("http://dss.nortavio.ru/identity/confirmationtext");
                }

                var cItem = new ContextItem(uri);
                cItem.Value = confirmationText;
                result = new AdditionalContext(new[] { cItem });
            }

            return result;
        }
        #endregion
        #region Проверка входных параметров. Validation

        /// <summary>
        /// Данная функция проверяет правильность присваивания свойства <see cref="AppliesTo">AppliesTo</see>
        /// перед выдачей запроса токена безопасности.
        /// </summary>
        private void ValidateAppliesTo()
        {
            if (this.AppliesTo == null)
            {
                throw new InvalidOperationException(
                    $"Не задано свойство AppliesTo для канала {nameof(DSSWSTrustChannel)}. Перед вызовом Issue требуется задать параметр AppliesTo.");
            }
        }

        #endregion
    }
}
