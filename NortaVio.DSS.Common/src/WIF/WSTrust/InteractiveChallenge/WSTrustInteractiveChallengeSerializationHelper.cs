/*
 * Reads and writes the interactive challenge and challenge response elements with XmlSerializer,
 * on behalf of the DSS WS-Trust request and response serializers. Each public method rejects null
 * arguments with ArgumentNullException. It then delegates to a private method that builds a new
 * XmlSerializer for the target type on every call. Reading takes the element at the reader's
 * current position, so the caller must first place the reader on that start element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge
{
    internal static class WSTrustInteractiveChallengeSerializationHelper
    {
        public static InteractiveChallengeType ReadChallengeElement(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            return DeserializeInteractiveChallenge(reader);
        }

        public static InteractiveChallengeResponseType ReadResponseElement(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            return DeserializeInteractiveChallengeResponse(reader);
        }

        public static void WriteChallengeElement(InteractiveChallengeType challenge, XmlWriter writer)
        {
            if (challenge == null)
                throw new ArgumentNullException(nameof(challenge));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            SerializeInteractiveChallenge(challenge, writer);
        }

        public static void WriteResponseElement(InteractiveChallengeResponseType challengeResponse, XmlWriter writer)
        {
            if (challengeResponse == null)
                throw new ArgumentNullException(nameof(challengeResponse));

            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            SerializeInteractiveChallengeResponse(challengeResponse, writer);
        }

        private static void SerializeInteractiveChallenge(InteractiveChallengeType challenge, XmlWriter writer)
        {
            // XmlSerializer writes the whole object as one element into the caller's writer,
            // including the element's own start and end tags.
            var serializer = new XmlSerializer(typeof(InteractiveChallengeType));
            serializer.Serialize(writer, challenge);
        }

        private static void SerializeInteractiveChallengeResponse(InteractiveChallengeResponseType challengeResponse, XmlWriter writer)
        {
            var serializer = new XmlSerializer(typeof(InteractiveChallengeResponseType));
            serializer.Serialize(writer, challengeResponse);
        }

        private static InteractiveChallengeResponseType DeserializeInteractiveChallengeResponse(XmlReader reader)
        {
            var serializer = new XmlSerializer(typeof(InteractiveChallengeResponseType));
            // The cast relies on Deserialize returning the requested type. Malformed or unexpected
            // XML surfaces as an InvalidOperationException from XmlSerializer, not as a null
            // result.
            return (InteractiveChallengeResponseType)serializer.Deserialize(reader);
        }

        private static InteractiveChallengeType DeserializeInteractiveChallenge(XmlReader reader)
        {
            var serializer = new XmlSerializer(typeof(InteractiveChallengeType));
            return (InteractiveChallengeType)serializer.Deserialize(reader);
        }
    }
}
