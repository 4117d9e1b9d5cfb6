/*
 * Runs a PowerShell script that a subclass builds and records the result, and offers helpers that
 * read database connection strings for installed products. Process calls ProcessInstance, which
 * has CreateProcessScript fill processScript and wraps that script in a try/catch. It then starts
 * powershell.exe with both output streams redirected and decoded with the OEM code page. Standard
 * error becomes ErrorMessage and standard output becomes AdditionalInfo. A run counts as
 * successful only when ErrorMessage is empty, and the exit code is never checked.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Web;
using System.Web.Configuration;
using System.Configuration;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using DssRegistryManager = NortaVio.DSS.Common.Utils.RegistryManagers.DssRegistryManager;
using NortaVio.DSS.Bootstrapper.Common.Properties;
using Microsoft.Win32;
using System.Security.Principal;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using System.Runtime.InteropServices;


namespace NortaVio.DSS.Bootstrapper.Common
{
    public class ProcessServiceInstanceHelperBase
    {
        /// <summary>
        /// These buffer sizes match the Win32 CPINFOEXW layout. CP_OEMCP asks GetCPInfoEx for the
        /// system's current OEM code page rather than for a fixed one.
        /// </summary>
        const int MAX_DEFAULTCHAR = 2;
        const int MAX_LEADBYTES = 12;
        const int MAX_PATH = 260;
        const int CP_OEMCP = 1;

        /// <summary>
        /// The field order and fixed array sizes must match CPINFOEXW so that the out parameter
        /// marshals correctly. Only CodePage is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CPINFOEX
        {
            [MarshalAs(UnmanagedType.U4)]
            public int MaxCharSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DEFAULTCHAR)]
            public byte[] DefaultChar;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_LEADBYTES)]
            public byte[] LeadBytes;

            public char UnicodeDefaultChar;

            [MarshalAs(UnmanagedType.U4)]
            public int CodePage;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string CodePageName;
        }

        [DllImport("Kernel32.dll", EntryPoint = "GetCPInfoExW", SetLastError = true)]
        private static extern bool GetCPInfoEx([MarshalAs(UnmanagedType.U4)] int CodePage,
           [MarshalAs(UnmanagedType.U4)] int dwFlags,
            out CPINFOEX lpCPInfoEx);

        /// <summary>
        /// Holds the script through its whole life: CreateProcessScript fills it, WrapProcessScipt
        /// replaces it with the wrapped form, and the result is sent to PowerShell and appended to
        /// error messages.
        /// </summary>
        protected string processScript = string.Empty;

        public ProcessServiceInstanceHelperBase()
            : base()
        {
            IsSucceeded = false;
            AdditionalInfo = string.Empty;
            ErrorMessage = string.Empty;
        }
        /// <summary>
        /// This is never null-checked, and AddSQLAuthCredentials dereferences it, so it must be set
        /// first.
        /// </summary>
        public SQLConnectionInfo ConnectionInfo { get; set; }
        public bool IsSucceeded { get; protected set; }
        public string ErrorMessage { get; protected set; }
        public string AdditionalInfo { get; protected set; }

        /// <summary>
        /// Never lets an exception escape. On an exception, any earlier error text is kept, a line
        /// break is added, and the exception chain and the script are appended.
        /// </summary>
        public void Process()
        {
            try
            {
                ProcessInstance();
                IsSucceeded = string.IsNullOrEmpty(ErrorMessage) == true;
            }
            catch (Exception exc)
            {
                IsSucceeded = false;
                if (string.IsNullOrEmpty(ErrorMessage) == false)
                {
                    ErrorMessage += "\r\n";
                }
                ErrorMessage += FormatErrorMessage(exc);
                if (string.IsNullOrEmpty(processScript) == false)
                {
                    ErrorMessage += string.Format("{0}\r\n", processScript);
                }
            }
        }

        /// <summary>
        /// Builds a PowerShell prefix that assigns $DssAdmin and $DssAdminPwd, or returns an empty
        /// string when no user is set. Quotes are doubled for single-quoted literals: user a'b
        /// becomes $DssAdmin='a''b', and a null password becomes ''.
        /// </summary>
        protected virtual string AddSQLAuthCredentials()
        {
            if (string.IsNullOrEmpty(ConnectionInfo.AsUser) == true)
            {
                return string.Empty;
            }
            return string.Format("$DssAdmin='{0}'; $DssAdminPwd='{1}'; ",
                ConnectionInfo.AsUser.Replace("'", "''"),
                (ConnectionInfo.AsUserPassword ?? string.Empty).Replace("'", "''"));
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward. An
        /// InvalidOperationException "x" that wraps an IOException "y" gives
        /// "InvalidOperationException: x; IOException: y; ".
        /// </summary>
        protected virtual string FormatErrorMessage(Exception exc)
        {
            string strResult = string.Empty;
            while (exc != null)
            {
                strResult += string.Format("{0}: {1}; ", exc.GetType().Name, exc.Message);
                exc = exc.InnerException;
            }

            return strResult;
        }

        /// <summary>
        /// Subclasses must override this to fill processScript. The base version throws, and
        /// Process reports that as an error.
        /// </summary>
        protected virtual void CreateProcessScript()
        {
            throw new NotImplementedException("ProcessServiceInstanceHelper:CreateProcessScript not implemented.");
        }

        protected virtual void ProcessInstance()
        {
            // This order matters, because wrapping formats whatever processScript already holds.
            CreateProcessScript();
            WrapProcessScipt();

            ProcessStartInfo si = new ProcessStartInfo()
            {
                FileName = "powershell.exe",
                Arguments = @"-nologo -NonInteractive -executionpolicy Unrestricted -Command ""&{" + this.processScript + @"}""",
                UseShellExecute = false,
                LoadUserProfile = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            // Redirected output is decoded with the system OEM code page, which is the default
            // encoding of console programs.
            si.StandardOutputEncoding = ProcessServiceInstanceHelperBase.GetDefaultOemCodePageEncoding();
            si.StandardErrorEncoding = ProcessServiceInstanceHelperBase.GetDefaultOemCodePageEncoding();

            // Этот шаг позволяет избежать проблемы перезагрузки модулей PowerShell в процессе запуска нескольких команд
            si.EnvironmentVariables["PSModulePath"] = System.Environment.GetEnvironmentVariable("PSModulePath", EnvironmentVariableTarget.Machine);

            Process p = new Process()
            {
                StartInfo = si,
            };

            p.Start();

            // Both streams are drained while the process runs.
            var stdErr = p.StandardError.ReadToEndAsync();
            // Standard error is read asynchronously while standard output is read on this thread.
            // That way neither pipe can fill up and stall the child process.
            string stdOut = p.StandardOutput.ReadToEnd();

            do
            {
            } while (p.HasExited == false && p.WaitForExit(500) == false);

            // Result blocks until standard error closes. Any text on it marks the run as failed,
            // including what the wrapper's catch writes.
            this.ErrorMessage = stdErr.Result;
            if (string.IsNullOrEmpty(this.ErrorMessage) == false)
            {
                if (string.IsNullOrEmpty(processScript) == false)
                {
                    this.ErrorMessage += string.Format("{0}\r\n", this.processScript);
                }
            }
            this.AdditionalInfo = stdOut;

            this.IsSucceeded = string.IsNullOrEmpty(this.ErrorMessage);
        }

        protected virtual void WrapProcessScipt()
        {
            // The doubled braces are format escapes. A terminating error is caught and $Error[0]
            // is written to standard error, where ProcessInstance picks it up.
            processScript = string.Format(@"try {{ {0} }} Catch [system.exception] {{  [System.Console]::Error.WriteLine($Error[0]) }}", processScript);
        }

        /// <summary>
        /// Returns the decrypted connection string of the default signing-service instance. It
        /// throws InvalidOperationException when the SQLServer product is not installed, when no
        /// default instance name exists, or when the stored value is missing or empty.
        /// </summary>
        protected string ExtractSQLServerName()
        {
            if (new MsiManager(MsiManager.ProductType.SQLServer).IsInstalled == false)
            {
                throw new InvalidOperationException(Resources.ErrMsgSSNotInstalledUpgradeWillFail);
            }

            string key = DssRegistryManager.GetDefaultInstance(DssApplicationType.SigningService);
            if (string.IsNullOrEmpty(key) == true)
            {
                throw new InvalidOperationException(Resources.ErrMsgSSNotInstalledUpgradeWillFail + "\r\n\r\nОшибка: имя экземпляра Сервиса Подписи по умолчанию не задано.");
            }

            string strResult = string.Empty;
            using (RegistryKey rootKey = DssRegistryManager.OpenBaseConfigurationKey(DssApplicationType.SigningService, false))
            using (RegistryKey subKey = rootKey.OpenSubKey(key, false))
            {
                byte[] encryptedData = subKey.GetValue(Resources.RegValueNameConnectionString, null) as byte[];
                if (encryptedData == null || encryptedData.Length == 0)
                {
                    throw new InvalidOperationException("Строка подключения Сервиса Подписи к базе данных не задана.");
                }

                // The stored value is DPAPI-protected with machine scope and instance-specific
                // entropy. For an instance named SS1, the entropy is the UTF-8 bytes of "Instance
                // identifier:SS1". A different name or a different machine makes Unprotect throw.
                string strEntropy = "Instance identifier:" + key;
                byte[] bEntropy = Encoding.UTF8.GetBytes(strEntropy);
                byte[] decryptedData = ProtectedData.Unprotect(encryptedData, bEntropy, DataProtectionScope.LocalMachine);
                strResult = Encoding.UTF8.GetString(decryptedData);
            }

            return strResult;
        }

        /// <summary>
        /// Reads the SecurityTokenServiceDB connection string from web.config in the STS folder.
        /// Both "C:\App" and "C:\App\" become "C:\App\STS". Throws when the product has no install
        /// directory.
        /// </summary>
        protected string ExtractSTSSQLServerName()
        {
            string installDir = new MsiManager(MsiManager.ProductType.CITrustSts).InstallDirectory;
            if (string.IsNullOrEmpty(installDir) == true)
            {
                throw new InvalidOperationException("Не удалось получить путь установки Центра Идентификации.");
            }

            installDir = installDir.EndsWith(@"\") ? installDir : installDir + @"\";
            installDir += @"STS";

            // Maps the folder as the virtual root "/" so that its web.config can be opened outside
            // IIS.
            VirtualDirectoryMapping vdirmapping = new VirtualDirectoryMapping(installDir, true, "web.config");
            WebConfigurationFileMap fmap = new WebConfigurationFileMap { VirtualDirectories = { { "/", vdirmapping } } };
            Configuration config = WebConfigurationManager.OpenMappedWebConfiguration(fmap, "/");

            ConnectionStringsSection section = (ConnectionStringsSection)config.GetSection("connectionStrings");
            return section.ConnectionStrings["SecurityTokenServiceDB"].ConnectionString;
        }

        /// <summary>
        /// Returns the .NET Encoding for the current OEM code page. If the Win32 call fails, it
        /// throws InvalidOperationException carrying the error code.
        /// </summary>
        public static Encoding GetDefaultOemCodePageEncoding()
        {
            CPINFOEX defaultOemCPInfoEx;
            if (GetCPInfoEx(CP_OEMCP, 0, out defaultOemCPInfoEx) == false)
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "GetCPInfoEx() failed with error code {0}", Marshal.GetLastWin32Error()));
            }

            return Encoding.GetEncoding(defaultOemCPInfoEx.CodePage);
        }
    }
}
