// Stand-in for an SMS message formatter plugin (IMessageFormatter, outside code): takes the template
// configured for the message's event and replaces each {Name} with the message parameter Name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Notify.Messages;

namespace NortaVio.Stubs.SmsPlugins
{
    public class TemplateMessageFormatter : IMessageFormatter
    {
        private IReadOnlyList<FormatterTemplateDescription> templates = new List<FormatterTemplateDescription>();

        public void Initialize(IDictionary<string, string> parameters)
        {
        }

        public DestinationTypeEnum GetDestinationType() => DestinationTypeEnum.SMS;

        public void SetTemplates(IReadOnlyList<FormatterTemplateDescription> templates) => this.templates = templates;

        public string Format(DSSTargetedMessage message)
        {
            var template = templates.FirstOrDefault(x => x.Event.EventType == message.EventType)
                ?? throw new InvalidOperationException($"Нет шаблона SMS для события {message.EventType}.");
            return Regex.Replace(template.Template, @"\{(\w+)\}", m => Convert.ToString(message[m.Groups[1].Value]));
        }
    }
}
