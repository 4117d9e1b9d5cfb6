/*
 * XML serialization types for an interactive challenge and the response to it, mapped for
 * XmlSerializer onto the WS-Trust 1.4 namespace. A challenge carries a title and a list of text
 * prompts, each with a reference id and a label. A response carries text answers that point back
 * to prompts through the same kind of reference id, plus choice answers.
 */
using System;
using System.Xml.Serialization;

// Типы расширения WS-Trust 1.4 (схема OASIS ws-trust-1.4), в том же виде, что и ChoiceChallengeResponseType.

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
[XmlRoot("InteractiveChallenge", Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802", IsNullable=false)]
public class InteractiveChallengeType
{
    public TitleType Title { get; set; }

    /// <summary>
    /// Because XmlElement is used without an array wrapper, each prompt is written as its own
    /// TextChallenge element directly under the root.
    /// </summary>
    [XmlElement("TextChallenge")]
    public TextChallengeType[] TextChallenge { get; set; }
}

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
public class TitleType
{
    [XmlText]
    public string Value { get; set; }
}

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
public class TextChallengeType
{
    // В схеме атрибут называется RefId, вызывающий код обращается к свойству RefID.
    [XmlAttribute("RefId", DataType="anyURI")]
    public string RefID { get; set; }

    [XmlAttribute]
    public string Label { get; set; }
}

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
[XmlRoot("InteractiveChallengeResponse", Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802", IsNullable=false)]
public class InteractiveChallengeResponseType
{
    [XmlElement("TextChallengeResponse")]
    public TextChallengeResponseType[] TextChallengeResponse { get; set; }

    [XmlElement("ChoiceChallengeResponse")]
    public ChoiceChallengeResponseType[] ChoiceChallengeResponse { get; set; }
}

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
public class TextChallengeResponseType
{
    [XmlAttribute(DataType="anyURI")]
    public string RefId { get; set; }

    /// <summary>
    /// The answer text is the element's content, not an attribute.
    /// </summary>
    [XmlText]
    public string Value { get; set; }
}

[Serializable]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
public class ChoiceSelectedType
{
    [XmlAttribute(DataType="anyURI")]
    public string RefId { get; set; }
}
