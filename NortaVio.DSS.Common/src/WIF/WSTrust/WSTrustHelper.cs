/*
 * Factory helpers for WS-Trust messages. They build issue requests for an endpoint, a DSS response
 * that answers a text challenge with an otp value, and an additional context carrying confirmation
 * text.
 */
using System;
using System.IdentityModel.Protocols.WSTrust;

namespace NortaVio.DSS.Common.WIF.WSTrust
{
    public static class WSTrustHelper
    {
        public static RequestSecurityToken CreateRequestSecurityToken(EndpointReference appliesTo)
        {
            return CreateRequestSecurityToken(KeyTypes.Symmetric, appliesTo);
        }

        public static RequestSecurityToken CreateRequestSecurityToken(string keyType, EndpointReference appliesTo)
        {
            // Creates a plain RequestSecurityToken, not a DSSRequestSecurityToken, so the result
            // has no Challenge or ChallengeResponse properties. The one-argument overload uses
            // symmetric keys.
            return new RequestSecurityToken
            {
                RequestType = RequestTypes.Issue,
                AppliesTo = appliesTo,
                KeyType = keyType,
            };
        }

        public static DSSRequestSecurityTokenResponse CreateChallengeResponse(string transactionId, string otp)
        {
            var response = new DSSRequestSecurityTokenResponse
            {
                RequestType = RequestTypes.Issue,
                ChallengeResponse = new InteractiveChallengeResponseType()
                {
                    TextChallengeResponse = new[]
                    {
                        new TextChallengeResponseType()
                        {
                            // RefId ties the answer to the challenge transaction it replies to,
                            // and Value carries the otp. The response always holds exactly one
                            // text answer.
                            RefId = transactionId,
                            Value = otp
                        }
                    }
                },
            };

            return response;
        }

        public static AdditionalContext CreateAdditionalContext(string confirmationText, bool formatted)
        {
            AdditionalContext result = null;

            // Returns null for null or empty text, so callers get no additional context at all.
            // Otherwise the context item uses the unformatted type URI unless formatted is true.
            if (!string.IsNullOrEmpty(confirmationText))
            {
                var dssTypeUri = new Uri("http://dss.nortavio.ru/identity/confirmationtext/unformatted");
                if (formatted)
                    dssTypeUri = new Uri("http://dss.nortavio.ru/identity/confirmationtext");

                var context = new ContextItem(dssTypeUri);
                context.Value = confirmationText;
                result = new AdditionalContext(new[] { context });
            }

            return result;
        }
    }
}
