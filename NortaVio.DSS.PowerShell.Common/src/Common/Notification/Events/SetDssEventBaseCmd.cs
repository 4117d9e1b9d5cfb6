/*
 * Changes the user-notification, administrator-notification and audit switches of one event
 * description, chosen by ID or by a piped Objects.Event, or else passes a settings file to
 * NotificationManagerFactory.SetEventSettings. Only the switches actually supplied are changed,
 * and the updated description is saved through the same manager.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.CmdLets;

namespace NortaVio.DSS.PowerShell.Common.Notification.Events
{
    public class SetDssEventBaseCmd : PSCmdletBase
    {
        private const string FileParamSetName = "ProcessByFile";

        protected override PsConfigurationType ConfigurationType
        {
            get
            {
                return CmdLets.PsConfigurationType.Events;
            }
        }
        
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор события", ParameterSetName = DssParameterSetName.ObjectNameOrIdParamSet)]
        [ValidateRange(1, int.MaxValue)]
        public int EventID
        {
            get;
            set;
        }
        
        /// <summary>
        /// These nullable switches belong to every parameter set. Null means leave unchanged, and
        /// the file set never reads them.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Оповещать пользователей")]
        public bool? Notify
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Оповещать администраторов")]
        public bool? NotifyAdmin
        {
            get;
            set;
        }
        
        [Parameter(Mandatory = false, HelpMessage = "Осуществлять аудит")]
        public bool? Auditable
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Путь к файлу", ParameterSetName = FileParamSetName)]
        [ValidateNotNullOrEmpty]
        public string FileName
        {
            get;
            set;
        }

        [Parameter(Mandatory = true, HelpMessage = "Объект, переданный через конвейер", ParameterSetName = DssParameterSetName.InputObjectParamSet, ValueFromPipeline = true)]
        [ValidateNotNull]
        public Objects.Event TargetObject { get; set; }

        protected override void ProcessRecordOverride()
        {
            switch (this.ParameterSetName)
            {
                case FileParamSetName:
                    GetManager<NotificationManagerFactory>().SetEventSettings(FileName);
                    break;
                case DssParameterSetName.InputObjectParamSet:
                    // The piped object's ID replaces EventID. ValidateRange applies only at
                    // parameter binding, so a piped ID of 0 is caught in ProcessEvent.
                    EventID = TargetObject.ID;
                    ProcessEvent();
                    break;

                case DssParameterSetName.ObjectNameOrIdParamSet:
                    ProcessEvent();
                    break;
                
                default:
                    throw new InvalidOperationException("Набор параметров " + this.ParameterSetName + " не поддерживается.");
            }
        }

        private void ProcessEvent()
        {
            // An EventID of 0 means no usable ID was obtained.
            if (EventID == 0)
            {
                throw new InvalidOperationException("Не задан идентификатор события");
            }
            
            var mgr = GetManager<NotificationManagerFactory>();
            
            // The first description with a matching ID is changed in place and then passed to
            // SetEventSettings.
            var description = mgr.Events.FirstOrDefault(x => x.ID == EventID);
            if (description == null)
            {
                throw new InvalidOperationException(
                    $"Не найденно описание события с идентификатором [{EventID}]");
            }

            try
            {
                if (Notify.HasValue)
                {
                    description.NotificationEnabled = Notify.Value;
                }

                if (NotifyAdmin.HasValue)
                {
                    description.AdminNotifyEnabled = NotifyAdmin.Value;
                }

                if (Auditable.HasValue)
                {
                    description.AuditEnabled = Auditable.Value;
                }

                mgr.SetEventSettings(description);
            }
            catch (DSSNotificationEventException ex)
            {
                // A DSSNotificationEventException from the update becomes a warning and the record
                // counts as processed. Other exceptions propagate to ProcessRecord, which cleans
                // up and rethrows them.
                this.WriteWarning(ex.Message);
            }
        }
    }
}
