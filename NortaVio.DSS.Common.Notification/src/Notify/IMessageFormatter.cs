/*
 * A formatter is a DSS plugin that turns a targeted message into a string, reports its destination
 * type, and receives template descriptions as a read-only list.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Plugins;

namespace NortaVio.DSS.Common.Notification.Notify
{
    public interface IMessageFormatter : IDSSPlugin
    {
        string Format(DSSTargetedMessage message);
        DestinationTypeEnum GetDestinationType();
        void SetTemplates(IReadOnlyList<FormatterTemplateDescription> templates);
    }
}
