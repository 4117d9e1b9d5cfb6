/*
 * Checks and performs the registration of an event provider's manifest with Windows. IsRegistered
 * scans the publisher subkeys under the WINEVT registry key for one whose default value matches
 * the provider name. Deploy runs "wevtutil im" on the manifest that sits next to the given DLL.
 * IsRegistered reads the registry again on each call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace NortaVio.DSS.MonitoringTool.Service
{
    /// <summary>
    /// Регистрация манифеста ETW-провайдера (журналов Admin и Operational) в системе.
    /// </summary>
    public class EventSourceManager
    {
        private const string PublishersKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WINEVT\Publishers";

        private readonly string providerName;

        public EventSourceManager(string providerName)
        {
            this.providerName = providerName;
        }

        /// <summary>
        /// Зарегистрирован ли провайдер с этим именем.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                using (var publishers = Registry.LocalMachine.OpenSubKey(PublishersKey))
                {
                    // A missing Publishers key counts as not registered. Each subkey's default
                    // value is compared with the name, ignoring case. A subkey that cannot be
                    // opened, or that has no string default value, is no match.
                    return publishers != null && publishers.GetSubKeyNames().Any(id =>
                    {
                        using (var publisher = publishers.OpenSubKey(id))
                        {
                            return this.providerName.Equals(publisher?.GetValue(null) as string, StringComparison.OrdinalIgnoreCase);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Регистрирует манифест (файл .man рядом с библиотекой манифеста) через wevtutil.
        /// </summary>
        public void Deploy(string providerGuid, string manifestDllPath)
        {
            // The manifest must have the DLL's base name in the same folder: C:\x\Events.dll gives
            // C:\x\Events.man.
            var manifestPath = Path.ChangeExtension(manifestDllPath, ".man");
            // The same DLL is passed to wevtutil as both the resource file and the message file.
            var arguments = $"im \"{manifestPath}\" /rf:\"{manifestDllPath}\" /mf:\"{manifestDllPath}\"";
            using (var process = Process.Start(new ProcessStartInfo("wevtutil.exe", arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                // Waits with no time limit. Any non-zero exit code becomes an exception, and
                // providerGuid is used only in its message.
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"Не удалось зарегистрировать манифест {manifestPath} провайдера {{{providerGuid}}}: код {process.ExitCode}");
                }
            }
        }
    }
}
