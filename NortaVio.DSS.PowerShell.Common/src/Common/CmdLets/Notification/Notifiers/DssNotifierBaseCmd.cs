/*
 * Shared flow for cmdlets that act on one notifier, chosen either by NotifierID or by a Notifier
 * object piped in. ProcessRecordOverride turns both parameter sets into NotifierID and checks that
 * a notifier with that ID exists. It then calls the subclass's ProcessNotifier and writes the
 * result. GetNotifierDTOById builds the output from the factory's current description, so
 * subclasses call it after changing state to return the updated values.
 */
using System;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Notifiers
{
    /// <summary>
    /// Базовый класс для работы с модулями оповещения.
    /// </summary>
    public abstract class DssNotifierBaseCmd : PSCmdletBase
    {
        protected override PsConfigurationType ConfigurationType
        {
            get { return PsConfigurationType.Notifier; }
        }

        /// <summary>
        /// Идентификатор модуля оповещения.
        /// </summary>
        [ValidateRange(1, Int32.MaxValue)]
        [Parameter(Mandatory = true, HelpMessage = "Идентификатор модуля оповещения", ParameterSetName = "ObjectNameOrIdParamSet")]
        public Int32 NotifierID { get; set; }

        /// <summary>
        /// Объект модуля оповещения из конвейера
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Объект модуля оповещения из конвейера", ValueFromPipeline = true, ParameterSetName = "InputObjectParamSet")]
        [ValidateNotNull]
        public Notifier TargetObject { get; set; }

        /// <summary>
        /// Обработать входные данные командлета.
        /// </summary>
        protected sealed override void ProcessRecordOverride()
        {
            switch (ParameterSetName)
            {
                case "InputObjectParamSet":
                    // Only the ID of the piped object is used; its other fields are ignored and
                    // the notifier is re-read from the factory. Each piped object is handled in
                    // its own record call.
                    NotifierID = TargetObject.ID;
                    break;

                case "ObjectNameOrIdParamSet":
                    // NotifierID is already bound from the command line, so nothing more is
                    // needed.
                    break;

                // Any other parameter set name ends here with InvalidOperationException.
                default:
                    // В случае некорректного конфликта параметров, должно возникать исключение
                    throw new InvalidOperationException("Набор параметров " + ParameterSetName +
                                                        " не поддерживается. Укажите идентификатор модуля оповещения или передайте объект модуля оповещения через конвейер.");
            }

            // В случае не нахождения указанного модуля, исключение должно выводиться
            var exists = GetManager<NotificationManagerFactory>().NotifierDescriptions.Any(x => x.ID == NotifierID);
            // Runs before ProcessNotifier, so subclasses are never called with an unknown ID; an
            // unknown ID gives ArgumentException.
            if (!exists)
                throw new ArgumentException(string.Format("Не найден модуль оповещения с идентификатором {0}", NotifierID));

            // The subclass performs the change and returns the object to write; one object is
            // written per processed record.
            var result = ProcessNotifier(NotifierID);
            WriteObject(result);
        }

        /// <summary>
        /// Получить объект модуля оповещения.
        /// </summary>
        /// <param name="notifierId">Идентификатор модуля оповещения.</param>
        protected Notifier GetNotifierDTOById(Int32 notifierId)
        {
            // Looks the description up again rather than relying on the earlier check, so a
            // notifier removed in between gives ArgumentException, not a null reference.
            var entity =
                GetManager<NotificationManagerFactory>()
                    .NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);

            if (entity == null)
                throw new ArgumentException(string.Format("Не найден модуль оповещения с идентификатором {0}", notifierId));
            // The formatter plugin description fills MessagePlugin and the transport description
            // fills TransportPlugin, each with its ID, settings, plugin type, assembly name and
            // type name.
            return new Notifier
            {
                ID = entity.ID,
                IsEnabled = entity.IsEnabled,
                Type = entity.Type.Type,
                Settings = entity.Settings,
                MessagePlugin = new Plugin()
                {
                    ID = entity.FormatterPluginDescription.ID,
                    Settings = entity.FormatterPluginDescription.Settings,
                    Type = entity.FormatterPluginDescription.TypeDescription.Type,
                    AssemblyName = entity.FormatterPluginDescription.TypeDescription.AssemblyName,
                    TypeName = entity.FormatterPluginDescription.TypeDescription.TypeName
                },
                TransportPlugin = new Plugin()
                {
                    ID = entity.TransportPluginDescription.ID,
                    Settings = entity.TransportPluginDescription.Settings,
                    Type = entity.TransportPluginDescription.TypeDescription.Type,
                    AssemblyName = entity.TransportPluginDescription.TypeDescription.AssemblyName,
                    TypeName = entity.TransportPluginDescription.TypeDescription.TypeName
                }
            };
        }

        /// <summary>
        /// Обработать модуль оповещения.
        /// </summary>
        /// <param name="notifierId">Идентификатор модуля оповещения.</param>
        protected abstract Notifier ProcessNotifier(Int32 notifierId);
    }
}
