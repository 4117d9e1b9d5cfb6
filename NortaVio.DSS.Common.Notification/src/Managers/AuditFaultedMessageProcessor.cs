/*
 * Persists messages whose delivery failed as audit records, and reads them back. Each failed
 * DSSTargetedMessage becomes an AuditMessage with a fresh GUID, stored as one compact JSON line in
 * a .cdm file in the configured folder. Each file starts with a "# DSS.Audit" header and is
 * replaced by a new file after 10000 lines; writing and switching files share one lock. Reading
 * parses one given file, or every non-broken file in the folder, line by line. Records with
 * EventId of zero or less go to a sibling _broken_msg.cdm file, and the rest are returned in
 * chunks of 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;

using NortaVio.DSS.Common.Notification.Notify.Messages;
using Newtonsoft.Json;
using NortaVio.DSS.Common.Utils.Extensions;
using static NortaVio.DSS.Common.Utils.MsiManager;
using System.Text.RegularExpressions;
using NortaVio.DSS.Common.Notification.Audit;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Обработчик сообщений, по которым доставка не была успешно выполнена.
    /// </summary>
    public class AuditFaultedMessageProcessor : IDisposable
    {
        /// <summary>
        /// Omits null properties and keeps each record on a single line, which the line-by-line
        /// reader in ProcessFile relies on.
        /// </summary>
        private static JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None
        };

        public AuditFaultedMessageProcessor(
               string uniqueId,
               ProductType type,
               IReadOnlyDictionary<String, String> parameters)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                throw new ArgumentNullException(nameof(uniqueId));
            }

            Regex re = new Regex(@"\u200B" + @"([0-9]+\/[A-Za-z0-9]+)");
            if (re.IsMatch(uniqueId))
            {
                throw new InvalidOperationException(
                    $"Идентификатор экземпляра должен иметь вид [SiteId/AppName]. Переданное значение: [{uniqueId}].");
            }
            // The instance name is the text after the first slash, so "12/Billing" gives
            // "Billing"; an id with no slash makes the index throw IndexOutOfRangeException.
            this.instanceName = uniqueId.Split('/')[1];

            this.productType = type;


            // A missing FolderPath is not an error: it sets supressActions, so
            // ProcessFaultedMessage returns at once and reading from the folder throws.
            if (parameters
                .ToDictionaryCaseInsensitive()
                .TryGetValue(FaultedMessageFolderParamName, out String folderPath))
            {
                // The folder must exist when the object is built; GetFile creates its files in it
                // later.
                var folderExist = Directory.Exists(folderPath);
                if (!folderExist)
                {
                    throw new InvalidOperationException($"Путь [{folderPath}] не существует.");
                }
                this.folderPath = folderPath;
            }
            else
            {
                this.supressActions = true;
            }
        }

        public void ProcessFaultedMessage(DSSTargetedMessage dssMsg)
        {
            if (supressActions)
            {
                return;
            }

            var auditMessage = new AuditMessage(dssMsg);
            // Every stored record gets a new GUID, so the same message stored twice yields two
            // distinct records.
            auditMessage.UniqueId = Guid.NewGuid().ToString();

            var messageJson = JsonConvert.SerializeObject(auditMessage, jsonSettings);

            // GetFile is called inside the lock so no other thread can rotate the writer before the write.
            lock (syncRoot)
            {
                var f = this.GetFile();
                f.WriteLine(messageJson);

                // Counts message lines in the current file, not its header, and drives the switch
                // to a new file in GetFile.
                this.messageCounter++;

                // Flushing after every line puts each record into the file right away instead of
                // waiting for the file switch or Dispose.
                f.Flush();
            }
        }

        /// <summary>
        /// The action receives a text for each record ProcessFile diverts; with none set, those
        /// records are diverted silently.
        /// </summary>
        public void SetErrorHandlingAction(Action<String> action)
        {
            this.errorHandlingAction = action;
        }

        /// <summary>
        /// Serializes outside the lock and locks once per message, so writes from other threads can
        /// land between items of this list.
        /// </summary>
        public void ProcessFaultedMessage(List<DSSTargetedMessage> dssMsgs)
        {
            if (supressActions)
            {
                return;
            }

            foreach (var dssMessage in dssMsgs)
            {
                var auditMessage = new AuditMessage(dssMessage);
                auditMessage.UniqueId = Guid.NewGuid().ToString();

                var messageJson = JsonConvert.SerializeObject(auditMessage, jsonSettings);

                lock (syncRoot)
                {
                    var f = GetFile();
                    f.WriteLine(messageJson);

                    this.messageCounter++;

                    f.Flush();
                }
            }
        }

        /// <summary>
        /// A null or empty path reads the whole folder, and any other path reads only that file.
        /// All records load before chunking, and SplitList then yields them lazily: 250 records
        /// give chunks of 100, 100 and 50, and none give no chunks.
        /// </summary>
        public IEnumerable<List<AuditMessage>> GetMessages(string filePath)
        {
            List<AuditMessage> messages;
            if (string.IsNullOrEmpty(filePath))
            {
                messages = ProcessFilesFromFolder();
            }
            else
            {
                messages = ProcessFile(filePath);
            }

            return SplitList(messages, 100);
        }
       
        private const String FaultedMessageFolderParamName = "FolderPath";
        private const String FileHeaderMagic = "DSS.Audit";
        private const int DEFAULT_RETRY_COUNT = 3;

        private int messageCounter = 0;
        private const int MESSAGES_PER_FILE = 10000;
        /// <summary>
        /// Volatile so the unlocked check at the start of GetFile sees the writer most recently
        /// assigned under the lock.
        /// </summary>
        private volatile StreamWriter messageFile;

        /// <summary>
        /// Guards messageFile and messageCounter during writes and file switches.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly ProductType productType;
        private readonly String instanceName;
        private readonly String folderPath;
        private readonly bool supressActions;
        private Action<string> errorHandlingAction;

        /// <summary>
        /// Returns the current writer, opening a new file when none is open or the current one
        /// holds MESSAGES_PER_FILE lines. Callers already hold syncRoot, and Monitor locks are
        /// reentrant, so the inner lock does not block them.
        /// </summary>
        private StreamWriter GetFile()
        {
            if ((messageFile != null) && (messageCounter < MESSAGES_PER_FILE))
            {
                return messageFile;
            }

            lock (syncRoot)
            {
                var isOpened = messageFile != null;
                // After the 10000th message the counter is 10000, so the next call closes that
                // file, opens a fresh one and resets the counter; the message written next brings
                // it to 1.
                var isOverflow = messageCounter >= MESSAGES_PER_FILE;
                if (isOpened && !isOverflow)
                {
                    // file was opened while waiting for lock, return it
                    return messageFile;
                }

                if (isOpened)
                {
                    messageFile.Close();
                }

                // A new GUID per file keeps names unique, in the form
                // <productType>_<instanceName>_msg_<guid>.cdm.
                var newFilePath = Path.Combine(
                    this.folderPath,
                    String.Format(
                        "{0}_{1}_msg_{2}.cdm",
                        this.productType,
                        this.instanceName,
                        Guid.NewGuid()));

                try
                {
                    messageFile = File.AppendText(newFilePath);
                    // This header is what ProcessFile checks on the first line.
                    messageFile.WriteLineAsync("# DSS.Audit").GetAwaiter().GetResult();
                    messageCounter = 0;
                }
                catch (IOException lockingException) when (IsFileLocked(lockingException))
                {
                    // Only sharing or lock violations are wrapped; other IO errors propagate
                    // unchanged.
                    throw new FileLoadException(
                        $"Не удалось получить доступ к файлу с сообщениями: {newFilePath}",
                        lockingException);
                }
            }
            return messageFile;
        }

        private static bool IsFileLocked(Exception exception)
        {
            // The low 16 bits of the HRESULT hold the Win32 error code: 0x80070020 masks to 32,
            // ERROR_SHARING_VIOLATION, and 33 is ERROR_LOCK_VIOLATION.
            int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }

        private List<AuditMessage> ProcessFile(string filePath)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            // The broken-record file sits next to the source, so a.cdm gives a_broken_msg.cdm. It
            // is created or overwritten before the source is read, so each pass replaces what
            // earlier passes diverted.
            var brokenFilePath = Path.Combine(Path.GetDirectoryName(filePath), fileName + "_broken_msg.cdm");
            using (var brokenFileWriter = new StreamWriter(brokenFilePath))
            {
                using (var reader = new StreamReader(filePath))
                {
                    var messages = new List<AuditMessage>();

                    var headerLine = reader.ReadLine();
                    // A file with no first line, or an empty one, yields no records.
                    if (string.IsNullOrEmpty(headerLine))
                    {
                        return new List<AuditMessage>();
                    }

                    if (!headerLine.StartsWith("# DSS.Audit"))
                    {
                        throw new InvalidOperationException(
                            $"Файл {filePath} не соответствует формату файла с сохранёнными сообщениями аудита. Удалите файл из папки {this.folderPath} или укажите явно полный путь к файлу с сообщениями.");
                    }

                    string json;
                    while ((json = reader.ReadLine()) != null)
                    {
                        var msg = JsonConvert.DeserializeObject<AuditMessage>(json);
                        // Records with EventId zero or negative are not returned; their raw JSON
                        // line is copied to the broken file.
                        if (msg.EventId > 0)
                        {
                            messages.Add(msg);
                        }
                        else
                        {
                            brokenFileWriter.WriteLine(json);
                            errorHandlingAction?.Invoke($"Встречено сообщение с идентификатором события [0]. Данное сообщение будет пропущено. Сообщение помещено в файл [{brokenFilePath}].");
                        }
                    }

                    reader.Close();
                    brokenFileWriter.Flush();

                    return messages;
                }
            }
        }

        private List<AuditMessage> ProcessFilesFromFolder()
        {
            if (supressActions)
            {
                throw new InvalidOperationException("Не задан путь к папке для сохранения сообщений. Задайте путь к папке в параметре FolderPath. Или укажите полуный путь к файлу с сообщениями.");
            }

            var messages = new List<AuditMessage>();
            // Reads every file in the folder except broken-message files, in the order Directory.GetFiles returns them.
            var fileEntries = Directory.GetFiles(this.folderPath);
            foreach (var filePath in fileEntries.Where(p => !p.EndsWith("_broken_msg.cdm", StringComparison.OrdinalIgnoreCase)))
            {
                // Each file is parsed fully; a file with a wrong header throws and ends the whole
                // folder read.
                var fileMessages = ProcessFile(filePath);
                messages.AddRange(fileMessages);
            }
            return messages;
        }

        private IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 100)
        {
            for (var i = 0; i < locations.Count; i += nSize)
            {
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

        #region IDisposable

        /// <summary>
        /// Closes the current writer on the first call; later calls do nothing because
        /// disposedValue is set. It does not take syncRoot.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (messageFile != null)
            {
                messageFile.Close();
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private bool disposedValue = false; // Для определения избыточных вызовов
    }
}
