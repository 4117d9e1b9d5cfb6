/*
 * Reads event descriptions from NotificationManagerFactory. It either serializes all of them to a
 * JSON file or writes them to the pipeline as Objects.Event objects, each with its message
 * templates. The parameter set PowerShell resolves decides the path: a file name, one event ID, a
 * filter by event types and delivery destination, or, for any other set, every event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;
using Newtonsoft.Json;

namespace NortaVio.DSS.PowerShell.Common.Notification.Events
{
    public class GetDssEventBaseCmd : PSCmdletBase
    {
        private const string FileParamSetName = "ProcessByFile";
        private const string EventFilterParamSetName = "EventFilter";

        /// <summary>
        /// Events is the configuration type the base class uses for the audit text whenever the
        /// command's verb is not excluded from auditing.
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                return CmdLets.PsConfigurationType.Events;
            }
        }
        
        [Parameter(Mandatory = false, HelpMessage = "Путь к файлу", ParameterSetName = FileParamSetName)]
        [Alias("f")]
        [ValidateNotNullOrEmpty]
        public string FileName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Идентификатор события", ParameterSetName = DssParameterSetName.ObjectNameOrIdParamSet)]
        public int EventID
        {
            get;
            set;
        }
        
        [Parameter(Mandatory = false, HelpMessage = "Тип события", ParameterSetName = EventFilterParamSetName)]
        [ValidateCount(1, 1000)]
        public EventTypeEnum[] EventTypes
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Метод доставки сообщения", ParameterSetName = EventFilterParamSetName)]
        public DestinationTypeEnum? Destination
        {
            get;
            set;
        }

        protected override void ProcessRecordOverride()
        {
            var manager = this.GetManager<NotificationManagerFactory>();

            var events = manager.Events;
            switch (this.ParameterSetName)
            {
                case FileParamSetName:
                    ProcessFile(events);
                    break;

                case DssParameterSetName.ObjectNameOrIdParamSet:
                {
                    // Every event with the given ID is written; finding none is an error rather
                    // than empty output.
                    var foundedEvents = events.Where(x => x.ID == EventID).ToList().AsReadOnly();
                    if (foundedEvents.Count == 0)
                    {
                        throw new InvalidOperationException($"Не удалось найти событие с идентификатором {EventID}");
                    }

                    ConvertToDTOAndWriteToPipeline(foundedEvents);
                    break;
                }

                case EventFilterParamSetName:
                    IEnumerable<EventDescription> foundedEventsEnumerable = null;
                    
                    // Both filters are optional and combine with AND. EventTypes keeps events
                    // whose type is in the list, and Destination then narrows either that result
                    // or, if no types were given, all events.
                    if (EventTypes != null)
                    {
                        foundedEventsEnumerable = events.Where(x => EventTypes.Contains(x.EventType));
                    }

                    if (Destination.HasValue)
                    {
                        // HasFlag keeps an event when every bit of Destination is set in
                        // AllowedDestinations, so an event that allows two destinations matches a
                        // filter for either one of them.
                        foundedEventsEnumerable = 
                            (foundedEventsEnumerable ?? events).Where(x => x.AllowedDestinations.HasFlag(Destination));
                    }

                    // When neither filter is given the result stays null, which is treated like no
                    // matches and throws.
                    if (foundedEventsEnumerable == null || foundedEventsEnumerable.Count() == 0)
                    {
                        throw new InvalidOperationException("Не удалось найти событие по заданному фильтру.");
                    }

                    ConvertToDTOAndWriteToPipeline(foundedEventsEnumerable.ToList().AsReadOnly());
                    break;
                
                default:
                    // Any other parameter set name writes every event unfiltered.
                    ConvertToDTOAndWriteToPipeline(events);
                    break;
                    
            }

        }

        private void ProcessFile(IReadOnlyList<EventDescription> events)
        {
            if (string.IsNullOrEmpty(FileName))
            {
                throw new InvalidOperationException("Не задан путь к файлу для записи информации о событиях");
            }

            // File.CreateText creates the file or overwrites an existing one. The whole
            // collection, wrapped in EventCollection, is serialized by Json.NET into one string
            // before it is written.
            using (StreamWriter outputFile = File.CreateText(FileName))
            {
                string json = JsonConvert.SerializeObject(new EventCollection(events));
                outputFile.Write(json);
                outputFile.Flush();
                outputFile.Close();
            }
        }

        private void ConvertToDTOAndWriteToPipeline(IReadOnlyList<EventDescription> events)
        {
            if (events == null)
            {
                throw new ArgumentNullException(nameof(events));
            }

            // With enumerateCollection set to true, each DTO goes to the pipeline as a separate
            // object. Templates are matched to an event by event ID, and the manager is resolved
            // again for each event as the sequence is enumerated.
            WriteObject(events
                .Select(x => new Objects.Event
                {
                    ID = x.ID,
                    AdminNotifyEnabled = x.AdminNotifyEnabled,
                    AllowedDestinations = x.AllowedDestinations,
                    AuditEnabled = x.AuditEnabled,
                    EventLevel = x.EventLevel,
                    EventType = x.EventType,
                    NotificationEnabled = x.NotificationEnabled,
                    MessageTemplates = this.GetManager<NotificationManagerFactory>()
                        .Templates
                        .Where(y => y.Event.ID == x.ID)
                        .Select(z => new Objects.MessageTemplate
                        {
                            ID = z.ID,
                            Destination = z.Destination,
                            Recipient = z.Recipient,
                            Template = z.Template
                        }).ToList().AsReadOnly()
                }), true);
        }
    }
}
