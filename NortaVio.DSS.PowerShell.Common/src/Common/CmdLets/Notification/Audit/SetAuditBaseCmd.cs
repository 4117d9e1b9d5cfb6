/*
 * Changes the audit notifier registered through NotificationManagerFactory and writes the
 * resulting Notifier object. The steps run in a fixed order. First the service address goes into
 * the transport plugin's settings. Next the blocking flag may replace the notifier with a newly
 * registered one. Then notifier settings are written to whichever notifier is current, so they
 * don't land on an unregistered ID. Finally the notifier is looked up again by ID, so the output
 * shows the stored state; each step is skipped when its parameter is not given.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets.Notification.Audit
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Management.Automation;
    using NortaVio.DSS.Common.Notification.Data;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Managers;
    using NortaVio.DSS.PowerShell.Common.Objects;

    public class SetAuditBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// Set at the start of ProcessRecordOverride and used by all helper methods, which must run
        /// after it.
        /// </summary>
        private NotificationManagerFactory manager;

        #region Properties

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.Audit;

        /// <summary>
        /// ValidateNotNull still allows an empty string, which ProcessNewServiceAddress treats as
        /// not given.
        /// </summary>
        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Адрес Сервиса записи сообщений аудита")]
        public string AuditServiceAddress { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Настройки плагина")]
        public Hashtable Settings { get; set; }

        [Alias("o")]
        [Parameter(Mandatory = false, HelpMessage = "Переписать ли настройки плагина")]
        public SwitchParameter Override { get; set; }

        [ValidateNotNull]
        [Parameter(Mandatory = false, HelpMessage = "Адрес Сервиса записи сообщений аудита")]
        public bool? UseBlockingAudit { get; set; }

        #endregion

        protected sealed override void ProcessRecordOverride()
        {
            // Takes the first description with the Audit destination type; if none is registered,
            // the command stops with PSInvalidOperationException.
            this.manager = this.GetManager<NotificationManagerFactory>();
            var auditNotifier =
                this.manager.NotifierDescriptions.FirstOrDefault(x => x.Type.Type == DestinationTypeEnum.Audit);
            if (auditNotifier == null)
            {
                throw new PSInvalidOperationException(
                    $"Плагин типа [{DestinationTypeEnum.Audit}] не зарегистрирован в БД.");
            }

            // The transport plugin ID stays valid even if the notifier is replaced next, because
            // re-registration reuses the same transport plugin ID.
            ProcessNewServiceAddress(auditNotifier.TransportPluginDescription);
            NotifierDescription updatedNotifier = ProcessBlockingAudit(auditNotifier);
            ProcessAuditSettings(updatedNotifier);
            // Re-read after the settings change so the output reflects stored values; First throws
            // if the ID is no longer registered.
            updatedNotifier = this.manager.NotifierDescriptions.First(x => x.ID == updatedNotifier.ID);

            WriteObject(
                new Notifier
                    {
                        ID = updatedNotifier.ID,
                        Type = DestinationTypeEnum.Audit,
                        IsEnabled = updatedNotifier.IsEnabled,
                        Settings = updatedNotifier.Settings,
                        MessagePlugin = new Plugin
                                            {
                                                ID = updatedNotifier.FormatterPluginDescription.ID,
                                                Settings =
                                                    updatedNotifier.FormatterPluginDescription
                                                        .Settings,
                                                Type = updatedNotifier.FormatterPluginDescription
                                                    .TypeDescription.Type,
                                                AssemblyName = updatedNotifier.FormatterPluginDescription
                                                    .TypeDescription.AssemblyName,
                                                TypeName = updatedNotifier.FormatterPluginDescription
                                                    .TypeDescription.TypeName
                                            },
                        TransportPlugin = new Plugin
                                              {
                                                  ID = updatedNotifier.TransportPluginDescription.ID,
                                                  Settings =
                                                      updatedNotifier.TransportPluginDescription
                                                          .Settings,
                                                  Type = updatedNotifier.TransportPluginDescription
                                                      .TypeDescription.Type,
                                                  AssemblyName = updatedNotifier.TransportPluginDescription
                                                      .TypeDescription.AssemblyName,
                                                  TypeName = updatedNotifier.TransportPluginDescription
                                                      .TypeDescription.TypeName
                                              }
                    });
        }

        /// <summary>
        /// Accepts only an absolute http or https URI whose AbsoluteUri ends with AuditWriter.svc,
        /// ignoring case. An address ending in /AuditWriter.svc passes, but the same address with a
        /// query string such as ?x=1 fails, because AbsoluteUri includes the query.
        /// </summary>
        private void ProcessNewServiceAddress(PluginDescription description)
        {
            if (string.IsNullOrEmpty(this.AuditServiceAddress))
            {
                return;
            }

            if (!Uri.TryCreate(this.AuditServiceAddress, UriKind.Absolute, out Uri uri))
            {
                throw new PSInvalidOperationException("Полученный адрес не является корректным URI.");
            }

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new PSInvalidOperationException(
                    "Адрес содержит некорректную схему, ожидается http или https.");
            }

            if (!uri.AbsoluteUri.EndsWith("AuditWriter.svc", StringComparison.OrdinalIgnoreCase))
            {
                throw new PSInvalidOperationException("Адрес не содержит имя сервиса записи аудита.");
            }

            // The normalized AbsoluteUri is stored under ServiceAddress, not the text as typed.
            var settings = new SerializableDictionary {{"ServiceAddress", uri.AbsoluteUri}};
            this.manager.SetPluginSettings(description.ID, settings, true);
        }

        /// <summary>
        /// Converts the Settings hashtable and writes it to the notifier; the last argument is true
        /// unless -Override is given, in which case it is false.
        /// </summary>
        private void ProcessAuditSettings(NotifierDescription notifier)
        {
            bool resetIfAbsent = false;

            if (this.Settings == null)
            {
                return;
            }

            var updatedSettings = new SerializableDictionary(this.Settings);
            // Equivalent to resetIfAbsent = Override.IsPresent, since a present switch converts to
            // true.
            if (this.Override.IsPresent)
            {
                resetIfAbsent = this.Override;
            }

            this.manager.SetNotifierSettings(notifier.ID, updatedSettings, !resetIfAbsent);
        }

        /// <summary>
        /// Returns the notifier unchanged when UseBlockingAudit is not given or already matches.
        /// Otherwise it unregisters the old notifier and registers one of the other class, copying
        /// the old settings and keeping its transport and formatter plugin IDs. For example, a
        /// current BlockingAuditNotifier with -UseBlockingAudit $false gives false XOR true = true,
        /// so an AuditNotifier is registered and its new description returned.
        /// </summary>
        private NotifierDescription ProcessBlockingAudit(NotifierDescription oldNotifier)
        {
            if (this.UseBlockingAudit == null)
            {
                return oldNotifier;
            }

            var isNewBlocking = this.UseBlockingAudit.Value;
            var isBlocking = IsBlocking(oldNotifier);

            if (!(isNewBlocking ^ isBlocking))
            {
                return oldNotifier;
            }

            this.manager.UnregisterNotifier(oldNotifier.ID);

            var name = isNewBlocking
                           ? "NortaVio.DSS.Common.Notification.Notify.Notifiers.BlockingAuditNotifier"
                           : "NortaVio.DSS.Common.Notification.Notify.Notifiers.AuditNotifier";
            var newNotifierId = this.manager.RegisterNotifier(
                new SerializableDictionary(
                    oldNotifier
                        .Settings
                        .ToDictionary(
                            t => t.Key,
                            t => t.Value)),
                name,
                DestinationTypeEnum.Audit,
                oldNotifier.TransportPluginDescription.ID,
                oldNotifier.FormatterPluginDescription.ID);
            // The new ID returned by RegisterNotifier is used to fetch the fresh description;
            // First throws if it is absent.
            return this.manager.NotifierDescriptions.First(x => x.ID == newNotifierId);
        }

        /// <summary>
        /// Blocking is decided by the notifier's type name alone, compared ignoring case with the
        /// BlockingAuditNotifier class name.
        /// </summary>
        private static bool IsBlocking(NotifierDescription notifier)
        {
            return string.Equals(
                notifier.Type.TypeName,
                "NortaVio.DSS.Common.Notification.Notify.Notifiers.BlockingAuditNotifier",
                StringComparison.OrdinalIgnoreCase);
        }
    }
}
