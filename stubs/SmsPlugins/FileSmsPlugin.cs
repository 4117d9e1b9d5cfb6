// Stand-in for an SMS gateway plugin (ISmsPlugin, outside code): instead of a gateway it appends
// each SMS as one line "phone<TAB>text" to the file named by the plugin setting "FilePath".
using System;
using System.Collections.Generic;
using System.IO;
using NortaVio.DSS.Common.Plugins;

namespace NortaVio.Stubs.SmsPlugins
{
    public class FileSmsPlugin : ISmsPlugin
    {
        private static readonly object SyncRoot = new object();
        private string filePath;

        public void Initialize(IDictionary<string, string> parameters)
        {
            if (!parameters.TryGetValue("FilePath", out filePath) || string.IsNullOrEmpty(filePath))
                throw new ArgumentException("Не задан параметр плагина FilePath.");
        }

        public void SendSms(string text, string phone)
        {
            lock (SyncRoot)
                File.AppendAllText(filePath, phone + "\t" + text.Replace("\r", " ").Replace("\n", " ") + Environment.NewLine);
        }
    }
}
