using System;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Управление контекстом активации - создание, заполнение и деактивация  структуру контекст активации
    /// </summary>
    public class ActivationContextHelper : IDisposable
    {
        /// <summary>
        /// Static, so the path is shared by every instance. Once any constructor sets it, the
        /// parameterless constructor reuses it and only probes installed products while it is still
        /// empty.
        /// </summary>
        private static string _path = String.Empty;

        // структура контекста активации
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
#pragma warning disable 0649
        internal struct ACTCTX
        {
            /// <summary>
            /// Must hold the marshalled size of this struct. CreateContext sets it from
            /// Marshal.SizeOf, so field order and types must match the native ACTCTX layout passed
            /// by ref to CreateActCtxW.
            /// </summary>
            internal int cbSize;
            internal int dwFlags;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
            internal string lpSource;
            internal ushort wProcessorArchitecture;
            internal ushort wLangId;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
            internal string lpAssemblyDirectory;
            /// <summary>
            /// These stay zero because their ACTCTX_FLAG_RESOURCE_NAME_VALID and
            /// ACTCTX_FLAG_HMODULE_VALID flags are never set.
            /// </summary>
            internal IntPtr lpResourceName;
            internal IntPtr lpApplicationName;
            internal IntPtr hModule;
        }
#pragma warning restore 0649

        //  создание активационного контекста
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "CreateActCtxW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern IntPtr CreateActCtxW(ref ACTCTX actctx);

        //  активация контекста
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "ActivateActCtx", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern bool ActivateActCtx(
          [System.Runtime.InteropServices.In] IntPtr hActCtx,
          [System.Runtime.InteropServices.Out] out IntPtr cookie);

        //  Деактивирует контекст активации
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "DeactivateActCtx", SetLastError = true)]
        static extern bool DeactivateActCtx(
            [System.Runtime.InteropServices.In] uint dwFlags,
            [System.Runtime.InteropServices.In] IntPtr cookie);

        //  Уничтожает активационный контекст или уменьшает количество ссылок на активационный контекст
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "ReleaseActCtx", SetLastError = true)]
        static extern void ReleaseActCtx([System.Runtime.InteropServices.In] IntPtr hActCtx);

        [System.Runtime.InteropServices.DllImport("kernel32", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string lpModuleName);
        // код ошибки, возвращаемый функцией CreateActCtxW, когда активный контекст уже был создан
        public const int ERROR_ALREADY_INITIALIZED = 0x000004DF;

        // параметр был неправильным, например, при: hActCtx является допустимым дескриптором активационного контекста, 
        // обратный вызов является корректным, а событие активации и деактивации совпадают
        public const int ERROR_INVALID_PARAMETER = 0x00000057;

        // неверный дескриптор
        public const int ERROR_INVALID_HANDLE = 0x00000006;

        // значение флага сборки каталога в структуре ACTCTX
        private const Int32 ACTCTX_FLAG_ASSEMBLY_DIRECTORY_VALID = 0x004;
        // значение флага имени ресурса в структуре ACTCTX
        private const Int32 ACTCTX_FLAG_RESOURCE_NAME_VALID = 0x008;
        // значение флага модуля в структуре ACTCTX
        private const Int32 ACTCTX_FLAG_HMODULE_VALID = 0x080;

        // для учета операций освобождения. Для использования внутри класса.
        private readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        // хэндл для созданного активированного контекста
        private IntPtr actCtx = System.IntPtr.Zero;
        // хэндл для экземпляра Activation Context
        private IntPtr cookie = System.IntPtr.Zero;

        /// <summary>
        /// Конструктор - создание контекста активации и его активация для текущего потока
        /// </summary>
        /// <param name="manifestPath">Полный пусть до манифеста</param>
        public ActivationContextHelper(string manifestPath)
        {
            // This overwrites the shared path for all later instances, including ones built with
            // the parameterless constructor.
            _path = manifestPath;
            // The cookie is kept so that Dispose deactivates this same activation.
            cookie = CreateAndActivate();
        }

        /// <summary>
        /// Конструктор - создание контекста активации и его активация для текущего потока
        /// </summary>
        public ActivationContextHelper()
        {
            // Products are probed in a fixed order: SignServer, then VerificationService, then
            // LiteSignatureService. The first installed one supplies the directory.
            if (string.IsNullOrEmpty(_path))
            {
                string installDirectory;
                MsiManager msiManager = new MsiManager(MsiManager.ProductType.SignServer);
                if (msiManager.IsInstalled)
                {
                    installDirectory = msiManager.InstallDirectory;
                }
                else
                {
                    msiManager = new MsiManager(MsiManager.ProductType.VerificationService);
                    if (msiManager.IsInstalled)
                    {
                        installDirectory = msiManager.InstallDirectory;
                    }
                    else
                    {
                        msiManager = new MsiManager(MsiManager.ProductType.LiteSignatureService);
                        if (msiManager.IsInstalled)
                        {
                            installDirectory = msiManager.InstallDirectory;
                        }
                        else
                        {
                            // When nothing is installed and no path was given, this throws before
                            // any native call is made.
                            throw new InvalidOperationException("Не удалось определить путь до файла манифеста для создания контекста активации.");
                        }
                    }
                }
                // The manifest is looked up in the "Shared" subfolder of the install directory.
                _path = System.IO.Path.Combine(installDirectory, "Shared");
            }
            cookie = CreateAndActivate();
        }

        #region IDisposable Members

        /// <summary>
        /// Реализация интерфейса IDisposable
        /// </summary>
        void IDisposable.Dispose() { Clear(); }

        #endregion IDisposable Members

        #region public interface - открытый интерфейс класса

        // Clear
        private void Clear()
        {
            lock (this)
            {
                // Deactivation comes before release. DeactivateContext throws when the handle or
                // cookie is zero, and in that case the handle is neither released nor cleared.
                DeactivateContext();
                ReleaseActCtx(actCtx);
                actCtx = System.IntPtr.Zero;
            }
        }

        #endregion public interface

        #region Внутренние функции

        // создание конкетста активации
        private void CreateContext()
        {
            // проверка наличия сборки, она должна быть уже загружена
            if (System.Runtime.InteropServices.Marshal.GetHINSTANCE(this.GetType().Module) == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception();

            // создаем и инициализируем структуру контекста активации

            // Декларация типа создаваемого контекста - новый эксземпляр struct, и обнуление его полей
            ACTCTX actctx = new ACTCTX
            {
                cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ACTCTX)),
                dwFlags = ACTCTX_FLAG_ASSEMBLY_DIRECTORY_VALID,
                lpSource = "app.manifest",
                lpAssemblyDirectory = _path
            };

            // если контекст уже создан, повторное создание считается ошибкой
            lock (this)
            {
                // A second create on the same instance is rejected with ERROR_ALREADY_INITIALIZED,
                // so an existing handle is never overwritten.
                if (System.IntPtr.Zero != actCtx)
                    throw new System.ComponentModel.Win32Exception(ERROR_ALREADY_INITIALIZED);

                actCtx = CreateActCtxW(ref actctx);
                // CreateActCtxW reports failure with INVALID_HANDLE_VALUE (-1), not zero. Because
                // SetLastError = true, Win32Exception() picks up the native error code.
                if (INVALID_HANDLE_VALUE == actCtx)
                    throw new System.ComponentModel.Win32Exception();
            }
        }

        /// Activates an activation context.
        /// <returns>Activation context activation cookie</returns>
        private IntPtr ActivateContext()
        {
            lock (this)
            {
                // Activation needs a created context, so a zero handle fails with
                // ERROR_INVALID_HANDLE.
                if (System.IntPtr.Zero == actCtx)
                    throw new System.ComponentModel.Win32Exception(ERROR_INVALID_HANDLE);

                IntPtr ulpCookie = System.IntPtr.Zero;
                // Activation applies to the calling thread only, so the returned cookie must be
                // deactivated on that same thread.
                if (!ActivateActCtx(actCtx, out ulpCookie))
                    throw new System.ComponentModel.Win32Exception();

                return ulpCookie;
            }
        }

        /// Creates and activae an activation context.
        private IntPtr CreateAndActivate()
        {
            lock (this)
            {
                // An existing handle is reused, so repeated calls only push another activation of
                // the same context.
                if (System.IntPtr.Zero == actCtx)
                    CreateContext();

                return ActivateContext();
            }
        }

        /// Deactivates an activation context.
        private void DeactivateContext()
        {
            lock (this)
            {
                if (System.IntPtr.Zero == actCtx || System.IntPtr.Zero == cookie)
                    throw new System.ComponentModel.Win32Exception(ERROR_INVALID_HANDLE);

                if (!DeactivateActCtx(0, cookie))
                    throw new System.ComponentModel.Win32Exception();

                // The cookie is zeroed so that a repeated deactivation hits the guard above
                // instead of the native call.
                cookie = System.IntPtr.Zero;
            }
        }

        /// Releases an activation context.
        internal void ReleaseContext()
        {
            lock (this)
            {
                if (actCtx.ToInt64() == 0)
                    throw new System.ComponentModel.Win32Exception(ERROR_INVALID_HANDLE);

                ReleaseActCtx(actCtx);
                // Zeroing the handle lets CreateContext build a new context on this instance
                // later.
                actCtx = System.IntPtr.Zero;
            }
        }

        #endregion Внутренние функции
    }
}
