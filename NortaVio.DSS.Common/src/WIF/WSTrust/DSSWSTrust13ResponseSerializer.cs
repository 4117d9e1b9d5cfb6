using System;
using System.IdentityModel.Protocols.WSTrust;
using System.Xml;
using NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge;

namespace NortaVio.DSS.Common.WIF.WSTrust
{
    /// <summary>
    /// Сериализатор RequestSecurityTokenResponse для DSS.
    /// </summary>
    public class DSSWSTrust13ResponseSerializer : WSTrust13ResponseSerializer
    {
        /// <summary>
        /// Читает содержимого xml-элемента и десериализует его в RequestSecurityTokenResponse.
        /// </summary>
        /// <param name="reader">Экземпляр XmlReader, читающий входящие XML-данные.</param>
        /// <param name="rstr">Ссылка на RequestSecurityTokenResponse</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void ReadXmlElement(XmlReader reader, RequestSecurityTokenResponse rstr, WSTrustSerializationContext context)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            if (rstr == null)
                throw new ArgumentNullException(nameof(rstr));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Only DSS response objects get the challenge fields; other responses go to the base
            // serializer.
            var rstWif = rstr as DSSRequestSecurityTokenResponse;
            if (rstWif != null)
            {
                // A matched element is consumed and the method returns, so the base serializer
                // never sees it.
                if (reader.IsStartElement("InteractiveChallenge", "http://docs.oasis-open.org/ws-sx/ws-trust/200802"))
                {
                    rstWif.Challenge = WSTrustInteractiveChallengeSerializationHelper.ReadChallengeElement(reader);
                    return;
                }

                if (reader.IsStartElement("InteractiveChallengeResponse", "http://docs.oasis-open.org/ws-sx/ws-trust/200802"))
                {
                    rstWif.ChallengeResponse = WSTrustInteractiveChallengeSerializationHelper.ReadResponseElement(reader);
                    return;
                }

                // Elements that are not challenge elements, including standard ones, are read by
                // the base class.
                base.ReadXmlElement(reader, rstr, context);
                return;
            }

            base.ReadXmlElement(reader, rstr, context);
        }

        /// <summary>
        /// Сериализует RequestSecurityTokenResponse и записывает полученную форму в выходной поток.
        /// </summary>
        /// <param name="rstr">Ссылка на RequestSecurityTokenResponse</param>
        /// <param name="writer">Экземпляр XmlWriter, который принимает записываемый поток.</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void WriteKnownResponseElement(RequestSecurityTokenResponse rstr, XmlWriter writer, WSTrustSerializationContext context)
        {
            if (rstr == null)
                throw new ArgumentNullException(nameof(rstr));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Challenge parts are written before the base elements, and only when not null,
            // because the helper rejects null.
            var rstWif = rstr as DSSRequestSecurityTokenResponse;
            if (rstWif != null)
            {
                if (rstWif.Challenge != null)
                    this.WriteXmlElement(writer, "InteractiveChallenge", rstWif.Challenge, rstr, context);

                if (rstWif.ChallengeResponse != null)
                    this.WriteXmlElement(writer, "InteractiveChallengeResponse", rstWif.ChallengeResponse, rstr, context);
            }

            // Always called, so the standard response elements are written whether or not a
            // challenge is present.
            base.WriteKnownResponseElement(rstr, writer, context);
        }

        /// <summary>
        /// В данных элементах хранится интерактивный диалог между владельцем ключевой информации и DSS.
        /// </summary>
        /// <param name="writer">Экземпляр XmlWriter, который принимает записываемый поток.</param>
        /// <param name="elementName">Наименование элемента.</param>
        /// <param name="elementValue">Значение, которое надо сохранить в элементе.</param>
        /// <param name="rstr">Ссылка на RequestSecurityTokenResponse</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityTokenResponse rstr, WSTrustSerializationContext context)
        {
            if (rstr == null)
                throw new ArgumentNullException(nameof(rstr));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Exact ordinal match on the name. A value of the wrong type becomes null through "as"
            // and is rejected with ArgumentNullException by the helper.
            if (StringComparer.Ordinal.Equals(elementName, "InteractiveChallenge"))
            {
                WSTrustInteractiveChallengeSerializationHelper.WriteChallengeElement(elementValue as InteractiveChallengeType, writer);
                return;
            }

            if (StringComparer.Ordinal.Equals(elementName, "InteractiveChallengeResponse"))
            {
                WSTrustInteractiveChallengeSerializationHelper.WriteResponseElement(elementValue as InteractiveChallengeResponseType, writer);
                return;
            }

            // Any other element name takes the standard WS-Trust path.
            base.WriteXmlElement(writer, elementName, elementValue, rstr, context);
        }

        /// <summary>
        /// Создает экземпляр DSSRequestSecurityTokenResponse.
        /// </summary>
        public override RequestSecurityTokenResponse CreateInstance()
        {
            // Used by the base reader, so that incoming responses can take challenge data.
            return new DSSRequestSecurityTokenResponse();
        }
    }
}
