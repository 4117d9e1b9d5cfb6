/*
 * Converts a notification template description into the MessageTemplate object returned to
 * PowerShell, copying its scope, destination, ID, template text and recipient.
 */
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.Extensions
{
    public static class FormatterTemplateDescriptionExtensions
    {
        public static MessageTemplate ToMessageTemplate(this FormatterTemplateDescription templateDescription)
        {
            // A null description gives back null instead of throwing, so callers have to check the
            // result.
            if (templateDescription == null)
            {
                return null;
            }
            return new MessageTemplate
            {
                ScopeId = templateDescription.ScopeId,
                Destination = templateDescription.Destination,
                ID = templateDescription.ID,
                Template = templateDescription.Template,
                Recipient = templateDescription.Recipient
            };
        }
    }
}
