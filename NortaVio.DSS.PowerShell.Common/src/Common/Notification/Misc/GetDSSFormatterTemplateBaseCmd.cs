/*
 * A cmdlet that reads every formatter template from the notification manager, narrows them with
 * optional filters and writes each match to the pipeline as a MessageTemplate. Each filter is
 * applied only when its parameter was given, and the filters combine with AND. Running it with no
 * parameters returns every template. The query is lazy and runs only when WriteObject enumerates
 * it.
 */
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using NortaVio.DSS.PowerShell.Common.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace NortaVio.DSS.PowerShell.Common.Notification.Misc
{
    public class GetDssFormatterTemplateBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// All four filter parameters share this one set, so any combination of them can be given
        /// together.
        /// </summary>
        private const string EventFilterParamSetName = "EventFilter";

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.FormatterTemplate;

        /// <summary>
        /// When given, the list must hold between 1 and 1000 event types. A template matches if its
        /// event's type is any one of them.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Тип события", ParameterSetName = EventFilterParamSetName)]
        [ValidateCount(1, 1000)]
        public EventTypeEnum[] EventTypes { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Метод доставки сообщения", ParameterSetName = EventFilterParamSetName)]
        public DestinationTypeEnum? Destination { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Получатель сообщения сообщения", ParameterSetName = EventFilterParamSetName)]
        public RecipientTypeEnum? Recipient { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Идентификатор события", ParameterSetName = EventFilterParamSetName)]
        public int? EventID { get; set; }

        protected override void ProcessRecordOverride()
        {
            ConvertToDTOAndWriteToPipeline(GetManager<NotificationManagerFactory>().Templates);
        }

        private void ConvertToDTOAndWriteToPipeline(IEnumerable<FormatterTemplateDescription> templates)
        {
            if (templates == null)
            {
                throw new ArgumentNullException(nameof(templates));
            }

            var query = templates;
            if (EventTypes != null)
            {
                query = query.Where(x => EventTypes.Contains(x.Event.EventType));
            }

            if (Destination != null)
            {
                // Destination is compared as a flag set. HasFlag is true when every bit of the
                // requested value is set on the template, so asking for one delivery method also
                // matches templates that combine it with others.
                query = query.Where(x => x.Destination.HasFlag(Destination.Value));
            }

            if (Recipient != null)
            {
                // Recipient must match exactly, unlike Destination.
                query = query.Where(x => x.Recipient == Recipient.Value);
            }

            if (EventID != null)
            {
                query = query.Where(x => x.Event.ID == EventID.Value);
            }

            // Passing true makes each template a separate pipeline object instead of writing one
            // collection object.
            WriteObject(query.Select(x => new MessageTemplate
            {
                ID = x.ID,
                Destination = x.Destination,
                Recipient = x.Recipient,
                Template = x.Template,
                EventId = x.Event.ID,
                ScopeId = x.ScopeId
            }), true);
        }
    }
}
