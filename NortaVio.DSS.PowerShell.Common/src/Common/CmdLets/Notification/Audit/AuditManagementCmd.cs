/*
 * Selects registered notifier descriptions of the Audit type and passes them to the subclass's
 * ApplyChanges. The parameter set decides the selection: a notifier piped in as TargetObject is
 * matched by its ID, while the default set uses the optional NotifierId or else requires that at
 * most one audit module exists. The notification manager is fetched from the service container on
 * first use and cached in the NotificationManager field for the rest of the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

using Microsoft.Web.Administration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    /// <summary>Команда PowerShell, определяющая общие операции управления модулями аудита</summary>
    public abstract class AuditManagementCmd : PSCmdletBase
    {
        /// <summary>Менеджер оповещений asui-сервиса</summary>
        protected NotificationManagerFactory NotificationManager;

        /// <summary>Тип конфигурации</summary>
        protected override PsConfigurationType ConfigurationType { get { return PsConfigurationType.Audit; } }

        /// <summary>Описание регистрируемого провайдера аудита</summary>
        protected NotificationManagerFactory Manager
        {
            get
            {
                // Once a non-null manager is cached it is reused; if GetManager yields null, the
                // lookup is repeated on the next access.
                if (NotificationManager != null)
                {
                    return NotificationManager;
                }

                NotificationManager = GetManager<NotificationManagerFactory>();
                return NotificationManager;

            }
        }

        /// <summary>Метод обработки вызова команды</summary>
        protected override void ProcessRecordOverride()
        {
            IEnumerable<NotifierDescription> notifierList;

            // PowerShell sets ParameterSetName from the bound parameters, so the branch follows
            // the caller's choice between NotifierId and a piped object.
            switch (ParameterSetName)
            {
                case "DefaultParamSet":
                    notifierList = GetNotifiers();
                    break;
                case "InputObjectParamSet":
                    // The Where query is deferred: it runs only when ApplyChanges enumerates it,
                    // reading TargetObject and Manager at that moment. If no audit notifier has
                    // the piped object's ID, the sequence is empty rather than an error.
                    notifierList = Manager.NotifierDescriptions
                                                .Where(x => x.ID == TargetObject.ID
                                                      && x.Type.Type == DestinationTypeEnum.Audit);
                    break;
                default:
                    // Only the two named sets are handled; any other set name stops the command
                    // before ApplyChanges runs.
                    throw new InvalidOperationException("Неизвестный набор параметров.");
            }

            ApplyChanges(notifierList);
        }

        /// <summary>Применение изменений к целевым объектам</summary>
        /// <param name="notifierList">Целевой объекты изменений</param>
        protected abstract void ApplyChanges(IEnumerable<NotifierDescription> notifierList);

        private IEnumerable<NotifierDescription> GetNotifiers()
        {
            // With an explicit ID the result is at most the matching audit notifiers, possibly
            // none, and the uniqueness check below is skipped.
            if (NotifierId.HasValue)
            {
                return Manager.NotifierDescriptions.Where(x => x.ID == NotifierId.Value
                                                            && x.Type.Type == DestinationTypeEnum.Audit);
            }

            // ToList materializes the sequence so Count can be checked once without running the
            // query again.
            List<NotifierDescription> notifiers = Manager.NotifierDescriptions
                                                        .Where(x => x.Type.Type == DestinationTypeEnum.Audit)
                                                        .ToList();

            // With no ID given, zero or one audit module passes. For example, two registered audit
            // modules throw here, while none gives ApplyChanges an empty list.
            if (notifiers.Count > 1)
            {
                throw new InvalidOperationException("Зарегистрировано более одного модуля типа [Audit]. Необходимо задать идентификатор модуля при помощи параметра NotifierId.");
            }

            return notifiers;
        }

        /// <summary>Целевой объекты изменений</summary>
        [Parameter(Mandatory = true,
                   ValueFromPipeline = true,
                   ParameterSetName = "InputObjectParamSet",
                   HelpMessage = "Объект модуля оповещения переданный через конвейер.")]
        [ValidateNotNull]
        public Notifier TargetObject { get; set; }

        /// <summary>Идентификатор провайдера аудита</summary>
        [Parameter(
              Mandatory = false,
              ParameterSetName = "DefaultParamSet",
              HelpMessage = "Идентификатор модуля оповещения.")]
        [ValidateRange(1, Int32.MaxValue)]
        public int? NotifierId { get; set; }
    }
}
