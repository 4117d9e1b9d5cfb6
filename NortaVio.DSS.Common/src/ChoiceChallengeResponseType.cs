using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DebuggerStepThrough]
[XmlType(Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802")]
[XmlRoot("ChoiceChallengeResponse", Namespace="http://docs.oasis-open.org/ws-sx/ws-trust/200802", IsNullable=false)]
[DesignerCategory("code")]
[GeneratedCode("xsd", "4.6.1055.0")]
public class ChoiceChallengeResponseType
{
    
    private ChoiceSelectedType[] choiceSelectedField;
    
    private string refIdField;
    
    [XmlElement("ChoiceSelected")]
    public ChoiceSelectedType[] ChoiceSelected
    {
        get
        {
            return this.choiceSelectedField;
        }
        set
        {
            this.choiceSelectedField = value;
        }
    }
    
    [XmlAttribute(DataType="anyURI")]
    public string RefId
    {
        get
        {
            return this.refIdField;
        }
        set
        {
            this.refIdField = value;
        }
    }
}
