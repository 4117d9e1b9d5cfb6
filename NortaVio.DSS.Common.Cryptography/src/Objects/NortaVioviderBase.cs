/*
 * Wraps a native cryptographic service provider context in an object that checks its own state
 * before each operation. The constructors or Register record the provider name, type and settings.
 * Acquire opens a key container through CryptAcquireContext, or deletes it when the delete flag is
 * set, and Close or Delete release it. The handle field hProv also marks whether a context is
 * open: the Pin, ContainerName and Flags setters, SetHandle and Unregister all refuse to run while
 * it is valid. When a transaction manager is attached, Acquire pushes Delete or CloseInternal onto
 * it so the opened container can be undone, and CopyProvider and Clone build new objects through
 * the factory delegate given at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Utils = NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils;
using Crypto = NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NativeConstants = NortaVio.DSS.Common.Cryptography.Native.NativeConstants;
using NativeMethods = NortaVio.DSS.Common.Cryptography.Native.NativeMethods;
using System.Security.Cryptography;
using System.Text;
using NortaVio.DSS.Common.Cryptography.Native;
using System.Runtime.InteropServices.ComTypes;
using NortaVio.DSS.Common.Cryptography.Contract;

namespace NortaVio.DSS.Common.Cryptography.Objects
{
    /// <summary>
    /// Derived classes supply GetPrivateKeyObject and the factory delegate. Acquire, CopyProvider,
    /// SetHandle and Clone run only in INITIALIZED state, which in this class only the
    /// settings-taking constructor sets, while Register moves a NOT_INITIALIZED object to
    /// REGISTERED.
    /// </summary>
    public abstract class NortaVioviderBase : Common.Cryptography.Interfaces.IDSSCryptProvider, Utils.ITransactions, ICloneable, ILoggableNortaViovider, IDSSCopyProvider, IDSSAttachNortaVioviderHandle
    {
        #region Members
        #region protected

        /// <summary>
        /// Factory that CopyProvider and Clone call with a provider name, a provider type and a
        /// settings dictionary to build the new object; both constructors that take it reject null.
        /// </summary>
        protected Func<
            string,
            int,
            IDictionary<NortaVioviderParam, string>,
            IDSSCryptProvider
        > createThatDelegate;

        /// <summary>
        /// Starts as the shared invalid handle; the code treats IsInvalid as meaning no context is
        /// open, and CloseInternal and Delete put this value back after closing.
        /// </summary>
        protected SafeCryptProviderHandle hProv = SafeCryptProviderHandle.InvalidHandle;
        /// <summary>
        /// Lifecycle marker set by the constructors and Register, and compared against INITIALIZED
        /// or NOT_INITIALIZED before most public operations.
        /// </summary>
        protected NortaVioviderState state;
        /// <summary>
        /// Passed to CryptAcquireContext with bit 64u also set; Acquire reads it to choose between
        /// deleting, the log call and the rollback command, and Delete and CopyProvider overwrite
        /// it.
        /// </summary>
        protected NativeConstants.CryptContextFlags flags;
        /// <summary>
        /// Empty by default; Acquire requires it to be non-empty unless Flags includes
        /// CRYPT_VERIFYCONTEXT.
        /// </summary>
        protected string containerName
            = string.Empty;
        /// <summary>
        /// Kept non-null by the Pin setter, and an empty value makes Acquire skip sending a PIN.
        /// </summary>
        protected string pinCode
            = string.Empty;
        /// <summary>
        /// Type reports this default -1 as 4294967295, because the unchecked cast to uint wraps it.
        /// </summary>
        protected int providerType
            = -1;
        protected string providerName;
        /// <summary>
        /// Set by the first constructor or by Register; CopyProvider and Clone copy it before
        /// handing it to the factory, and Settings wraps it rather than copying it.
        /// </summary>
        protected IDictionary<NortaVioviderParam, string> settings;
        /// <summary>
        /// Null unless Attach(DSSTransactionManager) is called; while it is null, Acquire pushes no
        /// rollback commands.
        /// </summary>
        protected DSSTransactionManager transactions;
        /// <summary>
        /// Guid.Empty for in-memory providers and for objects set up through Register; otherwise it
        /// is parsed from the Identifier setting.
        /// </summary>
        protected Guid id;
        /// <summary>
        /// Optional; every log call in this class goes through ?. or a null check, so a null logger
        /// only skips logging.
        /// </summary>
        protected INortaVioviderLogger logger;

        #endregion // protected

        #endregion // Members

        #region Property Accessors
        public virtual Guid ID
        {
            get { return id; }
        }

        public virtual string Name
        {
            get { return providerName; }
        }

        public virtual uint Type
        {
            get { return (uint)providerType; }
        }

        public virtual SafeCryptProviderHandle Handle
        {
            get { return hProv; }
        }

        /// <summary>
        /// Значение, полученное из NortaVioviderParam.Pin. Только для установленных значений.
        /// </summary>
        public virtual string Pin
        {
            // Readable only from this class and derived classes; Acquire reads it to decide
            // whether to send a PIN.
            protected get { return pinCode; }
            set
            {
                // Throws while a context is open; the PIN is only sent during Acquire, so it has
                // to be set before Acquire or after Close.
                if (!hProv.IsInvalid)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            Properties.Resources.ErrMsgChangesUnavaliable,
                            nameof(Pin)
                        )
                    );
                }

                if (null == value)
                {
                    pinCode = String.Empty;
                    return;
                }
                pinCode = value;
            }
        }

        /// <summary>
        /// Значение, полученное из NortaVioviderParam.MasterKeyName. Только для установленных значений.
        /// </summary>
        public virtual string ContainerName
        {
            get { return containerName; }
            set
            {
                // Same open-handle guard as Pin, but null is stored as is here, and Acquire then
                // treats it like an empty name.
                if (!hProv.IsInvalid)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            Properties.Resources.ErrMsgChangesUnavaliable,
                            nameof(ContainerName)
                        )
                    );
                }

                containerName = value;
            }
        }

        public NativeConstants.CryptContextFlags Flags
        {
            get { return flags; }
            set
            {
                // Same guard again; CopyProvider goes through this setter and so throws if a
                // context is open, while Delete writes the field directly after closing the
                // handle.
                if (!hProv.IsInvalid)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            Properties.Resources.ErrMsgChangesUnavaliable,
                            nameof(Flags)
                        )
                    );
                }

                flags = value;
            }
        }

        public virtual IReadOnlyDictionary<NortaVioviderParam, string> Settings
        {
            // Each read builds a new read-only wrapper over the same dictionary, so later changes
            // to settings show through it; if settings is still null, as after the delegate-only
            // constructor, the wrapper constructor throws ArgumentNullException.
            get { return new ReadOnlyDictionary<NortaVioviderParam, string>(settings); }
        }

        #endregion // Property Accessors
        #region Constructor & Destructor
        /// <summary>
        /// Создает объект конкретного криптопровайдера.
        /// </summary>
        protected NortaVioviderBase(
            string providerName,
            int providerType,
            IDictionary<NortaVioviderParam, string> settings,
            Func<
                string,
                int,
                IDictionary<NortaVioviderParam, string>,
                IDSSCryptProvider
            > createProvObjectDelegate
        )
        {
            // A null or empty name throws ArgumentNullException; unlike Register, the name and
            // type are not probed against the system here.
            if (String.IsNullOrEmpty(providerName))
            {
                throw new ArgumentNullException(nameof(providerName));
            }
            this.createThatDelegate = createProvObjectDelegate ?? throw new ArgumentNullException(nameof(createProvObjectDelegate));
            // The caller's dictionary is stored, not copied, so later changes made by the caller
            // affect this object.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            // An InMemoryNortaViovider key with any value skips the identifier checks and leaves
            // id as Guid.Empty.
            if(this.settings.ContainsKey(NortaVioviderParam.InMemoryNortaViovider))
            {
                id = Guid.Empty;
            }
            else
            {   // Если создаем временные объекты, идентификаторы не используются,
                //  т.к. у них отсутствуют контейнеры.
                if (!this.settings.ContainsKey(NortaVioviderParam.Identifier))
                {
                    throw new ArgumentException(
                        string.Format(
                            Properties.Resources.ErrMsgNortaVioviderInitializationParamNotSet,
                            NortaVioviderParam.Identifier.ToString()
                        )
                    );
                }
                else if(!this.settings.ContainsKey(NortaVioviderParam.GroupIdentifier))
                {
                    throw new ArgumentException(
                        string.Format(
                            Properties.Resources.ErrMsgNortaVioviderInitializationParamNotSet,
                            NortaVioviderParam.GroupIdentifier.ToString()
                        )
                    );
                }

                // GroupIdentifier only has to be present; only Identifier is parsed, and a string
                // that is not a Guid makes the Guid constructor throw FormatException.
                id = new Guid(this.settings[NortaVioviderParam.Identifier]);
            }

            if (this.settings.ContainsKey(NortaVioviderParam.MasterKeyName))
            {
                // Goes through the ContainerName setter, which passes because hProv still holds
                // its initial invalid handle; the value is stored first and checked after, so an
                // empty MasterKeyName throws ArgumentException.
                ContainerName = this.settings[NortaVioviderParam.MasterKeyName];

                if (String.IsNullOrEmpty(ContainerName))
                {
                    throw new ArgumentException(
                        String.Format(
                            Properties.Resources.ErrMsgNortaVioviderInvalidSettings,
                            NortaVioviderParam.MasterKeyName,
                            ContainerName
                        )
                    );
                }
            }
            this.providerName = providerName;
            this.providerType = providerType;

            // Objects built this way skip Register and can be acquired at once.
            state = NortaVioviderState.INITIALIZED;
        }

        /// <summary>
        /// Создает объект криптопровайдера, при этом не назначая ему параметры. Перед использованием следует вызвать
        /// метод register с обязательными аргументами.
        /// </summary>
        protected NortaVioviderBase(Func<
                string,
                int,
                IDictionary<NortaVioviderParam, string>,
                IDSSCryptProvider
            > createProvObjectDelegate
        )
        {
            createThatDelegate = createProvObjectDelegate ?? throw new ArgumentNullException(nameof(createProvObjectDelegate));
            // Register has to run next; until then providerName and settings are null and
            // providerType is -1.
            state = NortaVioviderState.NOT_INITIALIZED;
        }
        private NortaVioviderBase()
        {
            state = NortaVioviderState.NOT_INITIALIZED;
        }

        #endregion // Constructor & Destructor

        #region Private Methods

        /// <summary>
        /// Service method. Очищает объект криптопровайдера.
        /// Обращается к CryptoAPI для удаления провайдера.
        /// </summary>
        private void DeleteKeySet()
        {
            // Called only from Acquire when Flags includes CRYPT_DELETE_KEYSET; it reuses hProv as
            // the output handle and adds bit 64u as Acquire does. On success nothing else happens
            // here, and Delete closes hProv afterwards if it came back valid.
            if (!NativeMethods.CryptAcquireContext(
                    out hProv,
                    ContainerName,
                    Name,
                    Type,
                    (uint)flags | 64u
                )
            )
            {   // В Machine кейсете контейнер можно не найти.
                //  При удалении контейнера из Machine кейсета не имея прав
                //  администратора невозможно. Вызов отдаст в таких случаях ошибки
                //  NTE_BAD_KEYSET или NTE_KEYSET_NOT_DEF. Одна из них будет, стоит только хоть
                //  раз вызвать удаление не под администратором. Это поведение нам подходит.
                int err = Marshal.GetLastWin32Error();
                // These two codes are the missing-container cases described above and end the
                // method quietly; any other code is logged and thrown.
                if(err == -2146893802 ||
                   err == -2146893799)
                {
                    return; // Если ошибка про то, что нет контейнера - все хорошо.
                            //  Если что-то другое - записываем в лог.
                }


                var ex = new Win32Exception(err);
                logger?.DeleteKeyContainerFailed(
                    ID,
                    Name,
                    ContainerName,
                    ex
                );

                // The Win32Exception is kept as the inner exception, so the native error code
                // stays available to the caller.
                throw new DssNortaVioviderException(
                    string.Format(
                        Properties.Resources.ErrMsgNortaVioviderDeleteFailed,
                        ContainerName,
                        Name
                    ),
                    ex
                );
            }
        }

        /// <summary>
        /// Used by Register and CopyProvider before a provider name is accepted; ID in the log call
        /// is still Guid.Empty for an object set up through Register.
        /// </summary>
        protected void ValidateProviderNameAndType(string provName, uint provType)
        {
            SafeCryptProviderHandle tempHandle = SafeCryptProviderHandle.InvalidHandle;

            // The probe passes an empty container name and a fixed flag word, so it only checks
            // that the provider name and type pair can be opened. The temporary handle is closed
            // right after a success. On failure the error is logged and wrapped in
            // DssNortaVioviderException.
            if (!NativeMethods.CryptAcquireContext(
                    out tempHandle,
                    String.Empty,
                    provName,
                    provType,
                    0xF0000040u
                )
            )
            {  
                var ex =new Win32Exception(Marshal.GetLastWin32Error());
                logger?.ValidateProviderNameAndTypeFailed(
                    ID,
                    provName,
                    provType,
                    ex
                );

                throw new DssNortaVioviderException(
                    string.Format(
                        Properties.Resources.ErrMsgUnknownProviderNameOrType,
                        provName,
                        provType
                    ),
                    ex
                );
            }

            tempHandle.Close();
        }
        #endregion // private methods
        #region Public Methods
        /// <summary>
        /// Регистрирует провайдер. Если уже есть какие-то установленные параметры,
        /// добавляет дополнительные.
        /// </summary>
        /// <param name="providerName">Имя провайдера. Например, для КриптоПРО CSP:
        /// «NortaVio GOST R 34.10-2001 Cryptographic Service Provider».</param>
        /// <param name="providerType">Тип провайдера.</param>
        /// <param name="settings">Доп. установки для настроек провайдера.</param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="DssNortaVioviderException"></exception>
        public virtual void Register(
            string providerName,
            int providerType,
            IDictionary<NortaVioviderParam, string> settings
        )
        {

            // Register works only once, on an object from the delegate-only constructor, and it
            // moves state to REGISTERED rather than INITIALIZED.
            if (NortaVioviderState.NOT_INITIALIZED != state)
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgInvalidProviderState,
                        NortaVioviderState.NOT_INITIALIZED.ToString(),
                        state.ToString()
                    )
                );
            }

            if (String.IsNullOrEmpty(providerName))
            {
                throw new ArgumentNullException(nameof(providerName));
            }

            // The probe runs before any field changes, so a failed probe leaves the object
            // unchanged in NOT_INITIALIZED.
            ValidateProviderNameAndType(providerName, (uint)providerType);

            this.providerName = providerName;
            this.providerType = providerType;
            // The settings are stored without a null check or a copy, and id is not set here.
            this.settings = settings;

            state = NortaVioviderState.REGISTERED;
        }

        public virtual void Unregister()
        {
            // This check is the method's only effect; with no open context it returns without
            // changing state or fields.
            if (!hProv.IsInvalid)
            {
                throw new InvalidOperationException(
                    Properties.Resources.ErrMsgNortaVioviderUnregisterUnavailableOnOpenedObject
                );
            }
        }

        /// <summary>
        /// Для завершения работы с объектом следует вызвать Close.
        /// Создает контейнер, ассоциированный с провайдером.
        /// </summary>
        public virtual void Acquire()
        {
            // Delete and CopyProvider also reach this method, so they share the INITIALIZED
            // requirement.
            if (NortaVioviderState.INITIALIZED != state)
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgInvalidProviderState,
                        NortaVioviderState.INITIALIZED.ToString(),
                        state.ToString()
                    )
                );
            }

            // The null check only protects the IsInvalid call; a valid handle means Close has to
            // come first.
            if (null != hProv)
            {
                if (!hProv.IsInvalid)
                {
                    throw new InvalidOperationException(
                        Properties.Resources.ErrMsgHandleAlreadyOpen
                    );
                }
            }
            // Example: Flags set to CRYPT_VERIFYCONTEXT with an empty containerName passes, while
            // CRYPT_NEWKEYSET with an empty name throws here.
            if( !((NativeConstants.CryptContextFlags)Flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT)
                && (string.IsNullOrEmpty(containerName))
            )
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgNortaVioviderInitializationParamNotSet,
                        nameof(containerName)
                    )
                );
            }
            // Deletion is checked before opening, so with CRYPT_DELETE_KEYSET set, the rest of
            // Acquire is skipped, including the rollback commands and the PIN.
            if (((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_DELETE_KEYSET)
            )
            {
                DeleteKeySet();
                return;
            }

            // On success hProv holds the new context, which the PIN step below and later Close
            // calls rely on.
            if (!NativeMethods.CryptAcquireContext(
                    out hProv,
                    containerName,
                    Name,
                    Type,
                    (uint)flags
                    | 64u
                )
            )
            {
                var ex = new Win32Exception(Marshal.GetLastWin32Error());

                // The log call is chosen in this order, so flags that hold both CRYPT_NEWKEYSET
                // and CRYPT_VERIFYCONTEXT are logged as a failure to create a new container.
                if (((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET)
                )
                {
                    logger?.GenerateNewKeyContainerFailed(
                        ID,
                        Name,
                        ContainerName,
                        ex
                    );
                } else if (((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT)
                )
                {
                    logger?.OpenVerifyContextFailed(
                        ID,
                        Name,
                        ex
                    );
                } else {
                    logger?.OpenExistingKeyContainerFailed(
                        ID,
                        Name,
                        ContainerName,
                        ex
                    );
                }

                throw new DssNortaVioviderException(
                    string.Format(
                        Properties.Resources.ErrMsgNortaVioviderAquireFailed,
                        Name,
                        containerName,
                        flags
                    ),
                    ex
                );
            }

            if (null != transactions)
            {   // Добавление команд на удаление/закрытие контейнера.
                // A container created with CRYPT_NEWKEYSET gets Delete as its rollback, so undoing
                // the transaction removes the container instead of only closing it.
                if (((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET)
                )
                {
                    transactions
                        .Push(
                            new CommandExecuteDelegate(
                                Delete
                            )
                        );
                } else if (((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.NONE)
                    ||
                    ((NativeConstants.CryptContextFlags)flags)
                    .HasFlag(NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT))
                {   // Неизвестен статус контейнера, закрытие контейнера.
                    // CloseInternal is pushed rather than Close, so the command still closes this
                    // object even if a derived class overrides Close.
                    transactions
                        .Push(
                            new CommandExecuteDelegate(
                                this.CloseInternal
                            )
                        );
                }

            }

            // The PIN is set after the transaction commands are pushed. If setting the PIN fails,
            // the open handle is already registered for rollback. The PIN is sent as UTF-8 bytes
            // followed by a null terminator.
            if (!String.IsNullOrEmpty(Pin))
            {
                // Example: the PIN "1234" gives 5 bytes, the last of them zero; characters outside
                // ASCII take two or more bytes each.
                byte[] data = Encoding.UTF8.GetBytes(Pin + "\0");
                // If this call fails, hProv stays open and state is unchanged, so Close is still
                // needed when no transaction manager is attached.
                if (!NativeMethods.CryptSetProvParam(
                        hProv,
                        (uint)NativeConstants.CryptParametersTypes.PP_KEYEXCHANGE_PIN,
                        data,
                        (uint)NativeConstants.CryptContextFlags.NONE)
                )
                {
                    var ex = new Win32Exception(Marshal.GetLastWin32Error());
                    logger?.SetPinOnKeyContainerFailed(
                        ID,
                        Name,
                        ContainerName,
                        ex
                    );
                    throw new DssNortaVioviderException(
                        string.Format(
                            Properties.Resources.ErrMsgNortaVioviderSetPinFailed,
                            Name,
                            containerName
                        ),
                        ex
                    );
                }
            }
        }

        /// <summary>
        /// Закрывает хэндл крипто-провайдера, но не удаляет контейнер.
        /// </summary>
        public virtual void Close()
        {
            // Close is virtual, while rollback commands call CloseInternal directly.
            CloseInternal();
        }

        private void CloseInternal()
        {
            // Calling this on a closed object does nothing, so repeated Close calls, and a
            // rollback after a manual Close, have no further effect.
            if (!hProv.IsInvalid)
            {
                hProv.Close();
                // Resetting to the shared invalid handle lets the Pin, ContainerName and Flags
                // setters work again.
                hProv = SafeCryptProviderHandle.InvalidHandle;
            }
        }

        /// <summary>
        /// Supplied by derived classes; nothing in this class calls it.
        /// </summary>
        public abstract Interfaces.IDSSPrivateKey GetPrivateKeyObject();
        
        /// <summary>
        /// Удаляет контейнер, ассоциированный с контейнером провайдера.
        /// </summary>
        public virtual void Delete()
        {
            if (!hProv.IsInvalid)
            {
                // Сначала следует закрыть хэндл,
                // чтобы удалить контейнер на диске.
                hProv.Close();
                hProv = SafeCryptProviderHandle.InvalidHandle;
            }
            
            // Only the CRYPT_MACHINE_KEYSET bit of the old flags is kept. Example: MACHINE_KEYSET
            // | NEWKEYSET becomes MACHINE_KEYSET | DELETE_KEYSET, and NEWKEYSET alone becomes
            // DELETE_KEYSET. The flags are not restored afterwards, so a later Acquire on this
            // object deletes again unless Flags is set anew.
            flags = (flags & NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET)
                    | NativeConstants.CryptContextFlags.CRYPT_DELETE_KEYSET;
            // Acquire goes to DeleteKeySet because of the flag just set; it still requires
            // INITIALIZED state and, since CRYPT_VERIFYCONTEXT is not among the new flags, a
            // non-empty containerName.
            Acquire();

            if (!hProv.IsInvalid)
            {   // Также закрываем, т.к. в контейнер из DeleteKeySet были получены права доступа.
                hProv.Close();
                hProv = SafeCryptProviderHandle.InvalidHandle;
            }
        }
        /// <summary>
        /// Копирует провайдер с другим именем.
        /// </summary>
        /// <param name="nameNewProvider">имя нового провайдера</param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="DssNortaVioviderException"></exception>
        public virtual IDSSCryptProvider CopyProvider(string nameNewProvider)
        {
            if (NortaVioviderState.INITIALIZED != state)
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgInvalidProviderState,
                        NortaVioviderState.INITIALIZED.ToString(),
                        state.ToString()
                    )
                );
            }

            if (String.IsNullOrEmpty(nameNewProvider))
            {
                throw new ArgumentNullException(nameof(nameNewProvider));
            }

            // The new name is probed with this object's type before anything is opened, so an
            // unknown name throws without touching the flags or the handle.
            ValidateProviderNameAndType(nameNewProvider, Type);

            var savedFlags = flags;
            // Setting through the property throws if a context is already open, so CopyProvider
            // needs a closed object; the temporary verify context opened next needs no container
            // name.
            Flags = NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT
                    | NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;

            // With a transaction manager attached, this Acquire pushes a CloseInternal command for
            // the temporary context.
            Acquire();

            IDictionary<NortaVioviderParam, string> newSettings
                = settings.ToDictionary(
                    t => t.Key,
                    t => t.Value
                );
            // The new object is made from nameNewProvider and this object's type. The settings
            // dictionary is a shallow copy, so later changes to it do not affect the original's
            // settings.
            IDSSCryptProvider provider
                = createThatDelegate(
                    nameNewProvider,
                    providerType, // this.providerType
                    newSettings
                );

            // The cast assumes every object made by the delegate implements
            // ILoggableNortaViovider. If one does not, this throws InvalidCastException.
            if (null != logger)
            {
                ((ILoggableNortaViovider)provider).Attach(logger);
            }

            // The temporary context is closed and the saved flags are put back only after the new
            // object is built; if the delegate or the logger attach throws, these two steps are
            // not reached.
            Close();
            flags = savedFlags;

            return provider;
        }

        public void SetHandle(SafeCryptProviderHandle hProv)
        {
            if (NortaVioviderState.INITIALIZED != state)
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgInvalidProviderState,
                        NortaVioviderState.INITIALIZED.ToString(),
                        state.ToString()
                    )
                );
            }

            if (!this.hProv.IsInvalid)
            {
                throw new InvalidOperationException(
                    "Нельзя задать хэндл криптопровайдера, так как объект криптопровайдера уже открыт."
                );
            }

            // The raw value is taken from the argument and wrapped in a new handle object, so this
            // object and the caller's handle refer to the same native handle.
            this.hProv = new SafeCryptProviderHandle(
                hProv.DangerousGetHandle(),
                true
            );
        }

        public virtual void Attach(DSSTransactionManager transMgr)
        {
            // Null is accepted and turns rollback registration off again; the manager only
            // receives commands from later Acquire calls.
            this.transactions = transMgr;
        }

        /// <summary>
        /// Клонирует объект nortaViovider
        /// </summary>
        public virtual object Clone()
        {
            if (NortaVioviderState.INITIALIZED != state)
            {
                throw new InvalidOperationException(
                    string.Format(
                        Properties.Resources.ErrMsgInvalidProviderState,
                        NortaVioviderState.INITIALIZED.ToString(),
                        state.ToString()
                    )
                );
            }
            // The copy leaves the original settings unchanged; the flag written below is stored as
            // the text "True", because that is what bool.ToString() returns.
            IDictionary<NortaVioviderParam, string> newSettings
                = settings.ToDictionary(
                    t => t.Key,
                    t => t.Value
                );
            // SetParametersOnly is set in the copied settings, replacing any existing value.
            newSettings[NortaVioviderParam.SetParametersOnly] = true.ToString();
            // Unlike CopyProvider, Clone opens no context and does not probe the name; the new
            // object gets this object's name and type.
            IDSSCryptProvider provider = createThatDelegate(
                providerName, // this.providerName
                providerType, // this.providerType
                newSettings
            );

            if (null != logger)
            {
                ((ILoggableNortaViovider)provider).Attach(logger);
            }
            // Контейнер на этом провайдере не регистрируем, чтобы объект этот смог использоваться несколько раз
            // в ходе транзакции.

            return provider;
        }

        #endregion // Public Methods

        public virtual void Attach(INortaVioviderLogger logger)
        {
            // Unlike the transaction manager, a null logger is rejected, so a logger cannot be
            // detached through this method.
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        #region protected

        protected String CreateContainerName(String providerName)
        {
            // Guid.NewGuid() in its default format adds 36 characters, so the name is 40
            // characters long, or 53 with the 13-character prefix below.
            var sContName = "DSS-" + Guid.NewGuid();

            // The comparison is exact and case-sensitive; only these three provider names get the
            // prefix, and any other name keeps the plain form.
            if ((providerName == "NortaVio GOST R 34.10-2001 Cryptographic Service Provider") ||
                (providerName == "NortaVio GOST R 34.10-2012 Cryptographic Service Provider") ||
                (providerName == "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider"))
            {
                // Inserting at index 0 puts the prefix in front, and its backslashes are literal
                // because of the @ string.
                sContName = sContName.Insert(0, @"\\.\registry\");
            }

            return sContName;
        }

        #endregion
    }
}
