using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Plugins;
using NortaVio.DSS.SmsProxy.Service;
using NortaVio.DSS.SmsProxy.Service.Configuration;
using NortaVio.DSS.SmsProxy.Service.Diagnostics;
using Xunit;

namespace NortaVio.DSS.SmsProxy.Service.Tests
{
    /// <summary>SMS gateway plugin of the test: records each SMS.</summary>
    public class RecordingSmsPlugin : ISmsPlugin
    {
        /// <summary>
        /// Static, because the service creates its own plugin instance from the configured type
        /// name. Statics are per application domain, so in the host test the queue lives in the
        /// hosting domain.
        /// </summary>
        public static readonly BlockingCollection<(string Phone, string Text)> Sent = new BlockingCollection<(string, string)>();

        public void Initialize(IDictionary<string, string> parameters) { }

        public void SendSms(string text, string phone) => Sent.Add((phone, text));
    }

    /// <summary>Formatter plugin of the test: "{event template}" with {Name} taken from the message.</summary>
    public class TemplateFormatter : IMessageFormatter
    {
        private IReadOnlyList<FormatterTemplateDescription> templates;

        public void Initialize(IDictionary<string, string> parameters) { }

        public DestinationTypeEnum GetDestinationType() => DestinationTypeEnum.SMS;

        public void SetTemplates(IReadOnlyList<FormatterTemplateDescription> templates) => this.templates = templates;

        /// <summary>
        /// Single throws unless exactly one template matches the message's event type.
        /// </summary>
        public string Format(DSSTargetedMessage message) =>
            templates.Single(t => t.Event.EventType == message.EventType).Template
                .Replace("{SourceDetails}", (string)message["SourceDetails"]).Replace("{DocumentInfo}", (string)message["DocumentInfo"]);
    }

    public class SmsServiceTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sms-proxy-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>Writes the service configuration file the way the proxy's manager saves it, and loads it back.</summary>
        private SmsServiceConfigurationManager CreateConfiguration(string eventName)
        {
            Directory.CreateDirectory(dir);
            // The file is named after the event, so two configurations in one test do not
            // overwrite each other.
            string file = Path.Combine(dir, eventName + ".xml");
            WriteConfiguration(file, eventName);
            var configuration = new SmsServiceConfigurationManager(file, true);
            // On failure, the assertion shows the manager's aggregated errors.
            Assert.True(configuration.LoadConfiguration(), configuration.AggregatedErrorMessage);
            return configuration;
        }

        /// <summary>
        /// Internal so the host test can write the same file. Loading a path that does not exist
        /// yet must succeed and give empty data to fill.
        /// </summary>
        internal void WriteConfiguration(string file, string eventName)
        {
            var writer = new SmsServiceConfigurationManager(file, true);
            Assert.True(writer.LoadConfiguration());
            SmsServiceConfiguration data = writer.Data;
            string assembly = typeof(SmsServiceTests).Assembly.GetName().Name;
            // Names are "full type name,assembly name". Plugins refer to these by PluginTypeID,
            // and the notifier uses plugin 1 as transport and plugin 2 as formatter.
            data.PluginTypes.Add(new PluginType { ID = 1, Name = typeof(RecordingSmsPlugin).FullName + "," + assembly, Type = (int)PluginTypeEnum.SMS });
            data.PluginTypes.Add(new PluginType { ID = 2, Name = typeof(TemplateFormatter).FullName + "," + assembly, Type = (int)PluginTypeEnum.Formatter });
            data.NotifierTypes.Add(new NotifierType { ID = 1, Name = "NortaVio.DSS.Common.Notification.Notify.Notifiers.SMSNotifier,NortaVio.DSS.Common.Notification", Type = "SMS" });
            data.Plugins.Add(new Plugin { ID = 1, PluginTypeID = 1, Settings = "<Dictionary />" });
            data.Plugins.Add(new Plugin { ID = 2, PluginTypeID = 2, Settings = "<Dictionary />" });
            data.Notifiers.Add(new Notifier { ID = 1, NotifierTypeID = 1, TransportPluginID = 1, FormatterPluginID = 2, Settings = "<Dictionary />" });
            data.Event = new NotificationEvent { Id = 1, Name = eventName };
            // EventId matches Event.Id. The event's Name is what the service resolves, so an
            // unknown name is rejected when sending.
            data.Template = new NotificationTemplate { Id = 1, EventId = 1, Recipient = 1, Destination = (int)DestinationTypeEnum.SMS, Template = "{SourceDetails}: {DocumentInfo}" };
            Assert.True(writer.SaveConfiguration());
        }

        /// <summary>
        /// The source name given here becomes the text before the colon in the sent SMS.
        /// </summary>
        private static NotificationInternalManagerFactory CreateFactory(SmsServiceConfigurationManager configuration) =>
            new NotificationInternalManagerFactory(new SmsServiceNotifierStore(configuration), "SMS Proxy Test",
                new SmsServiceEventLog("SMS Proxy Test"), new SmsServiceTraceLog());

        private static SmsService CreateService(SmsServiceConfigurationManager configuration) =>
            new SmsService(CreateFactory(configuration).GetManager(), configuration);

        [Fact]
        public void SendMessageDeliversTheFormattedTextToThePhoneThroughTheSmsPlugin()
        {
            SmsService service = CreateService(CreateConfiguration("TestMessage"));

            // "PHONE" in upper case is still found as the phone key. SourceDetails "HM-1" does not
            // reach the text, whose prefix is the source name.
            service.SendMessage("Диск C: заполнен", new Dictionary<string, string> { { "PHONE", "+79001234567" }, { "SourceDetails", "HM-1" } });

            // Waits up to 20 seconds instead of reading at once.
            Assert.True(RecordingSmsPlugin.Sent.TryTake(out var sms, TimeSpan.FromSeconds(20)));
            Assert.Equal("+79001234567", sms.Phone);
            Assert.Equal("SMS Proxy Test: Диск C: заполнен", sms.Text);
        }

        [Fact]
        public void GetManagerKeepsTheNotifierWithoutAnEnabledSettingEnabled()
        {
            NotificationInternalManagerFactory factory = CreateFactory(CreateConfiguration("TestMessage"));

            factory.GetManager();

            // The notifier's settings have no Enabled key; the default ThreadCount is merged into them.
            Assert.True(factory.NotifierDescriptions.Single().IsEnabled);
        }

        [Fact]
        public void SendMessageRejectsAMissingPhoneAndAnUnknownConfiguredEvent()
        {
            SmsService service = CreateService(CreateConfiguration("TestMessage"));
            var error = Assert.Throws<InvalidOperationException>(() =>
                service.SendMessage("text", new Dictionary<string, string> { { "SourceDetails", "HM-1" } }));
            // The missing-phone error names the SourceDetails value in brackets.
            Assert.Contains("[HM-1]", error.Message);

            service = CreateService(CreateConfiguration("NoSuchEvent"));
            error = Assert.Throws<InvalidOperationException>(() =>
                service.SendMessage("text", new Dictionary<string, string> { { "Phone", "+7900" } }));
            // The unknown-event error names the configured event in brackets.
            Assert.Contains("[NoSuchEvent]", error.Message);
        }

        [Fact]
        public void AConfigurationWithoutATemplateGivesAnEmptyTemplateSet()
        {
            SmsServiceConfigurationManager configuration = CreateConfiguration("TestMessage");
            configuration.Data.Template = null;
            Assert.True(configuration.SaveConfiguration());

            // A saved configuration without a template gives an empty set, not null.
            Assert.Empty(new SmsServiceNotifierStore(configuration).FormatterTemplates);
        }
    }
}
