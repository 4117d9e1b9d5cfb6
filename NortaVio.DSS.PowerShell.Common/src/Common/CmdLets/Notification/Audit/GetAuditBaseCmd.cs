/*
 * Writes every notifier description from the notification manager factory whose type ID equals 3
 * to the pipeline, with the configuration type fixed to Audit.
 */
using System.Linq;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Managers;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    /// <summary>
    /// Базовый класс для получения модуля оповещения для аудита.
    /// </summary>
    public class GetAuditBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType
        {
            get { return PsConfigurationType.Audit; }
        }

        protected sealed override void ProcessRecordOverride()
        {
            // ToList runs the filter once here, so the written list holds the descriptions as they
            // stood at this call.
            var filtered = GetManager<NotificationManagerFactory>()
                        .NotifierDescriptions.Where(x => x.Type.ID == 3)
                        .ToList();

            WriteObject(filtered);
        }
    }
}
