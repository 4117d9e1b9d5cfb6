/*
 * Tests the processors that keep audit messages which could not be delivered, writing them as
 * files into a folder. Each test instance creates a unique temp folder, passes it as FolderPath,
 * and deletes it with all its contents afterwards. AuditMessage builds a DSSTargetedMessage with
 * the audit fields set and the service recipient "audit". One test checks that MessageProcessor
 * writes one file; the other stores a good message and one with an Unknown event, then reads the
 * folder twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using Xunit;
using static NortaVio.DSS.Common.Utils.MsiManager;

namespace NortaVio.DSS.SmsProxy.Service.Tests
{
    /// <summary>The reserve channels that keep audit messages which could not be sent, in a FolderPath given without a trailing separator.</summary>
    public class FaultedMessageProcessorTests : IDisposable
    {
        /// <summary>
        /// Path.Combine gives a path with no trailing separator, and the "N" format leaves the
        /// dashes out of the GUID.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "faulted-" + Guid.NewGuid().ToString("N"));

        public FaultedMessageProcessorTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The recursive delete also removes the files the processors wrote.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// A new dictionary on each access, so no processor shares one with another.
        /// </summary>
        private Dictionary<string, string> Parameters => new Dictionary<string, string> { { "FolderPath", dir } };

        /// <summary>
        /// Every message gets the same level, source, source details and user fields; only the
        /// event type changes.
        /// </summary>
        private static DSSTargetedMessage AuditMessage(EventTypeEnum type)
        {
            var message = new DSSMessage(type);
            message.Set("EventLevel", EventLevelEnum.Information);
            message.Set("EventSource", EventSourceEnum.SignServer);
            message.Set("SourceDetails", "1/App");
            message.Set("UserID", "u1");
            message.Set("Login", "user");
            message.Set("Realm", "realm");
            return new DSSTargetedMessage(new Address { RecipientType = RecipientTypeEnum.Service, SendTo = "audit" }, message);
        }

        [Fact]
        public void MessageProcessorWritesIntoTheFolder()
        {
            // The processor is disposed at the end of the using block, before the folder is
            // checked.
            using (var processor = new MessageProcessor("1/App", ProductType.SignServer, Parameters))
            {
                processor.ProcessFaultedMessage(AuditMessage(EventTypeEnum.UserCreated));
            }

            // Exactly one file matching this name pattern must exist after a single faulted
            // message.
            Assert.Single(Directory.GetFiles(dir, "SignServer_App_Messages_*.cdm"));
        }

        [Fact]
        public void AuditFaultedMessageProcessorReadsTheFolderAgainAfterABrokenMessage()
        {
            // Not in a using block, because the processor is still read after Dispose.
            var processor = new AuditFaultedMessageProcessor("1/App", ProductType.SignServer, Parameters);
            // The Unknown message comes first, so the broken message comes before the good one in
            // the batch.
            processor.ProcessFaultedMessage(new List<DSSTargetedMessage> { AuditMessage(EventTypeEnum.Unknown), AuditMessage(EventTypeEnum.UserCreated) });
            processor.Dispose();

            // The first read puts the message with event id 0 into a broken-messages file in the same folder.
            Assert.Equal(EventTypeEnum.UserCreated, (EventTypeEnum)processor.GetMessages(null).Single().Single().EventId);
            // A second read still returns one batch with only the UserCreated message, so the
            // broken message is not read back and the good one is not lost.
            Assert.Equal(EventTypeEnum.UserCreated, (EventTypeEnum)processor.GetMessages(null).Single().Single().EventId);
        }
    }
}
