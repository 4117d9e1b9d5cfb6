/*
 * A MessageTemplate subtype that holds a template split into a snippet and a description.
 */
using NortaVio.DSS.Common.Utils;
using System;

namespace NortaVio.DSS.PowerShell.Common.Objects
{
    public class MessageTemplateMyDss : MessageTemplate
    {
        public MessageTemplateMyDss() { }

        public MessageTemplateMyDss(string template) : base()
        {
            // An empty string is rejected as well as null, both with ArgumentNullException.
            if (String.IsNullOrEmpty(template))
            {
                throw new ArgumentNullException(nameof(template));
            }
            // CommonUtil.GetSnippetAndDescription, called with the fixed first argument "any",
            // returns the tuple whose two parts fill TemplateSnippet and TemplateDescription.
            var (snippet, description) = CommonUtil.GetSnippetAndDescription("any", template);

            TemplateDescription = description;
            TemplateSnippet = snippet;
        }
        public string TemplateSnippet { get; set; }
        public string TemplateDescription { get; set; }
    }
}
