/*
 * Appends faulted targeted messages to rotating files in a configured folder, one JSON line per
 * message. The constructor takes the instance name from the id and records the FolderPath
 * parameter; when that parameter is absent, both ProcessFaultedMessage overloads return without
 * doing anything. Each write serializes the message outside the lock, then under syncRoot asks
 * GetFile for the current writer, writes the line, counts it and flushes. GetFile opens a new file
 * on first use and once the counter reaches MESSAGES_PER_FILE, resetting the counter, and Dispose
 * closes the writer in use.
 */
using NortaVio.DSS.Common.Notification.Audit;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using static NortaVio.DSS.Common.Utils.MsiManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Монитор продукта.
    /// </summary>
    public class MessageProcessor : IDisposable
    {
        private const int DEFAULT_RETRY_COUNT = 3;
        /// <summary>
        /// Once messageCounter reaches this value, the next GetFile call closes the current file
        /// and opens a fresh one, so a file receives 10,000 lines before rotation.
        /// </summary>
        private const int MESSAGES_PER_FILE = 10_000;
        private static int messageCounter;

        private volatile StreamWriter messageFile;
        private readonly ProductType productType;
        private readonly object syncRoot = new object();
        private readonly string instanceName;
        private readonly string folderPath;
        private readonly bool supressActions;

        /// <summary>
        /// Создает экземпляр класса монитора продукта.
        /// </summary>
        public MessageProcessor(string uniqueId, ProductType type, IReadOnlyDictionary<string, string> parameters)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                throw new ArgumentNullException(nameof(uniqueId));
            }

            Regex matcher = new Regex("\u200B([0-9]+\\/[A-Za-z0-9]+)");
            if (matcher.IsMatch(uniqueId))
            {
                throw new InvalidOperationException(string.Format("Идентификатор экземпляра должен иметь вид [SiteId/AppName]. Переданное значение: [{0}].", uniqueId));
            }

            // Keeps the text after the first '/', e.g. "12/Shop" gives "Shop"; an id with no '/'
            // has no element [1], so indexing throws IndexOutOfRangeException.
            instanceName = uniqueId.Split('/')[1];
            productType = type;
            if (parameters.ContainsKey("FolderPath"))
            {
                string path = parameters["FolderPath"];
                // The folder must already exist when the constructor runs; it is not created here.
                if (!Directory.Exists(path)) { throw new InvalidOperationException($"Путь [{path}] не существует."); }
                folderPath = path;
            }
            else
            {
                // Without FolderPath, folderPath stays null and every processing call returns at
                // once, so GetFile is never reached.
                supressActions = true;
            }
        }

        public void ProcessFaultedMessage(DSSTargetedMessage dssMsg)
        {
            if (supressActions)
                return;

            // Each record gets a fresh Guid as UniqueId, so two records written from the same
            // message still differ.
            string rawMessage = JsonConvert.SerializeObject(new AuditMessage(dssMsg) { UniqueId = Guid.NewGuid().ToString() }, Formatting.None);

            // GetFile is called inside the lock, so no other thread can rotate the file between
            // the lookup and the write.
            lock (syncRoot)
            {
                StreamWriter currentMsgFile = GetFile();
                currentMsgFile.WriteLine(rawMessage);
                messageCounter++;
                currentMsgFile.Flush();
            }
        }
        public void ProcessFaultedMessage(List<DSSTargetedMessage> dssMsgs)
        {
            if (supressActions)
                return;

            foreach (DSSTargetedMessage dssMsg in dssMsgs)
            {
                string rawMessage = JsonConvert.SerializeObject(new AuditMessage(dssMsg) { UniqueId = Guid.NewGuid().ToString() }, Formatting.None);

                // The lock is taken once per message, so writes from other threads may fall
                // between the messages of one batch, and each line is flushed on its own.
                lock (syncRoot)
                {
                    StreamWriter currentMsgFile = GetFile();
                    currentMsgFile.WriteLine(rawMessage);
                    messageCounter++;
                    currentMsgFile.Flush();
                }
            }
        }

        /// <summary>
        /// Высвобождает ресурсы.
        /// </summary>
        public void Dispose()
        {
            // messageFile is null when nothing was ever written or actions are suppressed; the
            // null-conditional skips the close in that case.
            messageFile?.Close();
        }

        private StreamWriter GetFile()
        {
            // Both callers already hold syncRoot, and the lock below re-enters it on the same
            // thread; messageFile is volatile, so this check reads the current reference.
            if (messageFile != null && messageCounter < MESSAGES_PER_FILE)
            {
                return messageFile;
            }

            lock (this.syncRoot)
            {


                bool isFileCreated = messageFile != null;
                bool isFileOverflowed = messageCounter >= MESSAGES_PER_FILE;
                if (isFileCreated && !isFileOverflowed)
                {
                    return messageFile;
                }
                else
                {
                    // The full file is closed before its replacement is opened.
                    if (isFileCreated)
                        messageFile.Close();
                }

                // folderPath is joined with Path.Combine, so a trailing separator is optional. The Guid
                // makes every name new, so AppendText always creates a new file.
                string newFile = Path.Combine(this.folderPath, string.Format("{0}_{1}_Messages_{2}.cdm", this.productType, this.instanceName, Guid.NewGuid()));
                try
                {
                    this.messageFile = File.AppendText(newFile);
                    // The counter is reset only after the new writer exists, so a failed open
                    // leaves the count at or over the limit and the next call tries to rotate
                    // again.
                    messageCounter = 0;
                }
                catch (IOException ex) when (IsFileLocked(ex))
                {
                    // Only sharing or lock errors are wrapped in FileLoadException; any other
                    // IOException propagates unchanged.
                    throw new FileLoadException("Не удалось получить доступ к файлу с сообщениями", ex);
                }

            }
            return this.messageFile;
        }

        private static bool IsFileLocked(Exception exception)
        {
            // Keeps the low 16 bits of the HRESULT, which carry the Win32 error code; 32 and 33
            // count as locked, e.g. HRESULT 0x80070020 masks to 32.
            int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }
    }
}
