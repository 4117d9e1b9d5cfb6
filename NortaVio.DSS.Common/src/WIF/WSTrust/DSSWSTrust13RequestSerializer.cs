using System;
using System.IdentityModel.Protocols.WSTrust;
using System.Xml;
using NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge;

namespace NortaVio.DSS.Common.WIF.WSTrust
{
    /// <summary>
    /// Сериализатор RequestSecurityToken для DSS.
    /// </summary>
    public class DSSWSTrust13RequestSerializer : WSTrust13RequestSerializer
    {
        /// <summary>
        /// Читает содержимого xml-элемента и десериализует его в RequestSecurityToken.
        /// </summary>
        /// <param name="reader">Экземпляр XmlReader, читающий входящие XML-данные.</param>
        /// <param name="rst">Ссылка на RequestSecurityToken</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void ReadXmlElement(XmlReader reader, RequestSecurityToken rst, WSTrustSerializationContext context)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            if (rst == null)
                throw new ArgumentNullException(nameof(rst));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Only DSS request objects get the challenge fields; other requests are read by the
            // base serializer alone.
            var rstWif = rst as DSSRequestSecurityToken;
            if (rstWif != null)
            {
                // Each call reads one element. A recognized challenge element is consumed here and
                // returned from, so the base class never sees it.
                if (reader.IsStartElement("InteractiveChallenge", "http://docs.oasis-open.org/ws-sx/ws-trust/200802"))
                {
                    rstWif.Challenge = WSTrustInteractiveChallengeSerializationHelper.ReadChallengeElement(reader);
                    return;
                }

                // The reply to a challenge, e.g. a one-time code tied to a RefId, is read the same
                // way.
                if (reader.IsStartElement("InteractiveChallengeResponse", "http://docs.oasis-open.org/ws-sx/ws-trust/200802"))
                {
                    rstWif.ChallengeResponse = WSTrustInteractiveChallengeSerializationHelper.ReadResponseElement(reader);
                    return;
                }

                // Every other element, including standard WS-Trust ones, is left to the base
                // serializer.
                base.ReadXmlElement(reader, rst, context);
                return;
            }

            base.ReadXmlElement(reader, rst, context);
        }

        /// <summary>
        /// Сериализует RequestSecurityToken и записывает полученную форму в выходной поток.
        /// </summary>
        /// <param name="rst">Ссылка на RequestSecurityToken</param>
        /// <param name="writer">Экземпляр XmlWriter, который принимает записываемый поток.</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void WriteKnownRequestElement(RequestSecurityToken rst, XmlWriter writer, WSTrustSerializationContext context)
        {
            if (rst == null)
                throw new ArgumentNullException(nameof(rst));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Challenge elements are written before the standard elements. Null parts are skipped,
            // because the helper throws on null.
            var dssRst = rst as DSSRequestSecurityToken;
            if (dssRst != null)
            {
                if (dssRst.Challenge != null)
                    this.WriteXmlElement(writer, "InteractiveChallenge", dssRst.Challenge, rst, context);

                if (dssRst.ChallengeResponse != null)
                    this.WriteXmlElement(writer, "InteractiveChallengeResponse", dssRst.ChallengeResponse, rst, context);
            }

            // The base call is always made, so the standard request elements are written for every
            // request type.
            base.WriteKnownRequestElement(rst, writer, context);
        }

        /// <summary>
        /// В данных элементах хранится интерактивный диалог между владельцем ключевой информации и DSS.
        /// </summary>
        /// <param name="writer">Экземпляр XmlWriter, который принимает записываемый поток.</param>
        /// <param name="elementName">Наименование элемента.</param>
        /// <param name="elementValue">Значение, которое надо сохранить в элементе.</param>
        /// <param name="rst">Ссылка на RequestSecurityToken</param>
        /// <param name="context">Ссылка на WSTrustSerializationContext</param>
        public override void WriteXmlElement(XmlWriter writer, string elementName, object elementValue, RequestSecurityToken rst, WSTrustSerializationContext context)
        {
            if (rst == null)
                throw new ArgumentNullException(nameof(rst));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Ordinal comparison, so the element name must match exactly, case included. The cast
            // with "as" yields null for a mismatched value type, and the helper then throws
            // ArgumentNullException.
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

            // Names that are not challenge elements fall through to the standard WS-Trust
            // handling.
            base.WriteXmlElement(writer, elementName, elementValue, rst, context);
        }

        /// <summary>
        /// Создает экземпляр DSSRequestSecurityToken.
        /// </summary>
        public override RequestSecurityToken CreateRequestSecurityToken()
        {
            // The base reader creates requests through this method, which lets ReadXmlElement find
            // a DSSRequestSecurityToken and fill Challenge.
            return new DSSRequestSecurityToken();
        }
    }
}
