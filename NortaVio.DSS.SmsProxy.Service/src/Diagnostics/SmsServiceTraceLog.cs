/*
 * Two loggers live here. SmsServiceTraceLog satisfies the notification library's trace interface
 * with methods that do nothing. SmsServiceFileLog appends one text line per outgoing SMS to a file
 * chosen by instance name. It keeps one TextWriterTraceListener per name in a static dictionary,
 * created on first use under a shared lock and reused for the rest of the process. The folder
 * comes from the traceLogBasePath app setting; if that setting is missing or empty, the file log
 * switches itself off for good.
 */
using System.Configuration;
using System.Diagnostics;
using System.IO;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using System.Collections.Generic;
using System;

namespace NortaVio.DSS.SmsProxy.Service.Diagnostics
{
    public class SmsServiceTraceLog : INotificationTraceLog
    {
        public void SendMessageStartTrace(DSSTargetedMessage msg)
        {
        }

        public void FormatedMessageTrace(string formatedMsg)
        {
        }

        public void SendMessageErrorTrace(string msgInfo, int ttl)
        {
        }
    }

   
    public static class SmsServiceFileLog
    {
    
        /// <summary>
        /// One lock guards both the dictionary and the writes, so lines from concurrent callers do
        /// not interleave.
        /// </summary>
        private static object syncRoot = new object();
        private static Dictionary<string, TextWriterTraceListener> knownInstances = new Dictionary<string, TextWriterTraceListener>();
        /// <summary>
        /// Cleared once when traceLogBasePath is missing or empty and never set back, so later
        /// calls return at once.
        /// </summary>
        private static bool fLogEnabled = true;

        /// <summary>
        /// Writes one line with four fields separated by a semicolon and a tab: time, phone,
        /// message length and message. For the message "Hello" the length field is 5.
        /// </summary>
        public static void Write(string instanceName, string phone, string msg)
        {
            if (!EnsureTraceLog(instanceName))
                return;
            
            // Null and empty names share the "default" listener, the same key EnsureTraceLog
            // registered.
            if (string.IsNullOrEmpty(instanceName))
                instanceName = "default";

            lock (syncRoot)
            {
                knownInstances[instanceName]
                    .WriteLine($"{DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")};\t {phone};\t {msg.Length};\t {msg}");

                // Flushing after every line keeps the file current even if the listener is never
                // closed.
                knownInstances[instanceName].Flush();
            }
        }

        /// <summary>
        /// Проверка параметров и создание лог-файла
        /// </summary>
        private static bool EnsureTraceLog(string instanceName)
        {
            if (!fLogEnabled)
                return false;

            if (string.IsNullOrEmpty(instanceName))
                instanceName = "default";

            lock (syncRoot)
            {
                // A known instance keeps its first listener, so its file name stays fixed for the
                // life of the process.
                if (knownInstances.ContainsKey(instanceName))
                    return true;

                // проверяем параметры записи лога
                var traceLogBasePath = ConfigurationManager.AppSettings["traceLogBasePath"];
                if (string.IsNullOrEmpty(traceLogBasePath))
                {
                    fLogEnabled = false;
                    return false;
                }

                // создаем слушателя файла
                var fileName = $"{ToFileNamePart(instanceName)}_{DateTime.Now.ToString("ddMMyyy")}.txt";
                
                var filePath = Path.Combine(traceLogBasePath, fileName);

                
                // добавляем новый файл для новых записей
                knownInstances.Add(instanceName, new TextWriterTraceListener(filePath, instanceName));
            }

            return true;
        }

        /// <summary>
        /// Приведение имени экземпляра к допустимой части имени файла
        /// </summary>
        private static string ToFileNamePart(string instanceName)
        {
            // Every character the file system forbids in names becomes '_'; on Windows "ward:3"
            // gives "ward_3".
            var invalidChars = Path.GetInvalidFileNameChars();
            var chars = instanceName.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                    chars[i] = '_';
            }

            return new string(chars);
        }
    }
}
