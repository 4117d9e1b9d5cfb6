/*
 * Manages a crypto provider that works alongside a separate machine-level container holding a
 * master key, which is stored as masterKey. A master key gets into that container in one of three
 * ways: Register creates the container and generates the key, the constructor opens an existing
 * container by name, or the constructor or Import rebuilds the key from an exported blob. Export
 * wraps the master key under a transport key derived from a password. CopyProvider runs Export
 * with a random password, puts the blob and the base64 random bytes into a settings copy, and
 * hands that copy to the creation delegate, whose constructor takes the rebuild-from-material
 * path. The settings dictionary is shared state: single-use entries such as the transport random,
 * the key blob and the lifetime bounds are removed once the constructor has consumed them.
 */
namespace NortaVio.DSS.Common.Cryptography.Objects
{
    using NortaVio.DSS.Common.Cryptography.Data;
    using NortaVio.DSS.Common.Cryptography.Enums;
    using NortaVio.DSS.Common.Cryptography.Interfaces;
    using NortaVio.DSS.Common.Cryptography.Native;
    using NortaVio.DSS.Common.Cryptography.Properties;
    using NortaVio.DSS.Common.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security;

    public abstract class NortaVioviderWithMasterKeyBase : NortaVioviderBase,
        IDSSNortaVioviderWithMasterKey, IDSSNortaVioviderExportable
    {
        /// <summary>
        /// Assigned by the constructor's two key paths, by Import and by Clone. It stays null after
        /// the delegate-only constructor or an early SetParametersOnly return. Export and
        /// CreateTransportKey dereference it, so it must be set before they run.
        /// </summary>
        protected MasterKeyInternal masterKey;

        /// <summary>
        /// Factory for the provider object that owns the master-key container. Both the constructor
        /// and Import obtain their key provider through it.
        /// </summary>
        protected abstract IDSSCryptProvider GetNortaVioviderForMasterKey(string providerName, int providerType,
            IDictionary<NortaVioviderParam, string> setting);

        public IDSSPrivateKey MasterKey => masterKey;

        /// <summary>
        /// Used as the key spec in CryptGenKey (Register), in every MasterKeyInternal created here,
        /// and to decide whether the symmetric-only key parameter is set after an import.
        /// </summary>
        protected virtual NativeConstants.KeySpec KeySpec => NativeConstants.KeySpec.AT_KEYEXCHANGE;

        public bool IsExportable 
        {
            get
            {
                // Rules: null settings gives false, a missing Exportable entry gives true, an
                // unparseable value gives false, and otherwise the parsed value is returned.
                // Example: "True" returns true because bool.TryParse ignores case, while "yes"
                // returns false.
                if (settings == null)
                    return false;

                if (!settings.TryGetValue(NortaVioviderParam.Exportable, out string strExportable))
                    return true;

                else if (!bool.TryParse(strExportable, out bool isExportable))
                    return false;

                else
                    return isExportable;
            }
        }

        /// <summary>
        /// Validates a copy of the settings, takes MasterKeyName as ContainerName, and then either
        /// stops (SetParametersOnly), rebuilds the master key from transport material, or opens the
        /// existing master-key container.
        /// </summary>
        protected NortaVioviderWithMasterKeyBase(string providerName, int providerType,
            IDictionary<NortaVioviderParam, string> settings,
            Func<string, int, IDictionary<NortaVioviderParam, string>, IDSSCryptProvider> createProvObjectDelegate)
            : base(providerName, providerType, settings, createProvObjectDelegate)
        {
            // Если не задан необходимый параметр, то исключение будет.
            this.settings = ValidateSettings(settings);
            // The indexer cannot throw here because ValidateSettings has already required this
            // key. Only an empty or null value is rejected, and it is rejected on the next line.
            string maskKeyName = this.settings[NortaVioviderParam.MasterKeyName];
            if (string.IsNullOrEmpty(maskKeyName))
                throw new ArgumentException(Resources.ErrMsgNortaVioviderMasterKeyNameNotSet);
            this.ContainerName = maskKeyName;

            // Независимо от типа провайдера нам устанавливать контекст не обязательно. 
            if (this.settings.ContainsKey(NortaVioviderParam.SetParametersOnly))
            {
                // Removing the marker means later reads of settings, such as Export's snapshot or
                // CopyProvider's copy, no longer carry it. masterKey is left null on this path.
                this.settings.Remove(NortaVioviderParam.SetParametersOnly);
                return;
            }

            if (Settings.ContainsKey(NortaVioviderParam.CreateMasterKeyFromMaterial))
            {
                // The raw settings argument is passed to the factory, not the validated copy, so
                // the factory still sees the transport and blob entries.
                IDSSCryptProvider provider = GetNortaVioviderForMasterKey(providerName, providerType, settings);
                // ValidateSettings only checked that the value is non-empty, so malformed base64
                // surfaces here as a FormatException.
                byte[] transportKeyRandom = System.Convert.FromBase64String(this.settings[NortaVioviderParam.TransportKeyRandom]);
                // Removing the secret material keeps it out of any later Settings snapshot that
                // Export or CopyProvider builds.
                this.settings.Remove(NortaVioviderParam.TransportKeyRandom);
                byte[] privateKeyBlob = System.Convert.FromBase64String(this.settings[NortaVioviderParam.PrivateKeyBlob]);
                this.settings.Remove(NortaVioviderParam.PrivateKeyBlob);
                // The indexer requires an Identifier entry; if it is missing, a
                // KeyNotFoundException is thrown before any container is created.
                string identifier = this.settings[NortaVioviderParam.Identifier];

                // 1. Создаем ключи для транспортировки.
                provider.Flags = NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET | NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
                // With CRYPT_NEWKEYSET the acquire targets a container that does not exist yet, so
                // this path builds a new container rather than reusing one.
                provider.Acquire();
                // Must come before CreateTransportKey, which reads the provider type through
                // masterKey.
                masterKey = new MasterKeyInternal(provider, (uint)KeySpec);
                masterKey.Attach(logger);
                // Converts the same random bytes the same way CopyProvider does. The same password
                // together with the same provider type therefore derives a transport key that
                // matches the one used to wrap the blob.
                SecureString secureTransportKeyPass = CommonUtil.RandomToASCIIPassword(transportKeyRandom);
                using (SafeCryptKeyHandle hKeyTransport = CreateTransportKey(provider.Handle, secureTransportKeyPass))
                {
                    // 2. Загружаем ключ шифрованным на ключе транспортировки.
                    SafeCryptKeyHandle hMk = SafeCryptKeyHandle.InvalidHandle;
                    // Flag value 1 is CRYPT_EXPORTABLE, so a rebuilt master key can itself be
                    // exported again by a later CopyProvider.
                    if (!NativeMethods.CryptImportKey(provider.Handle, privateKeyBlob, (uint)privateKeyBlob.Length, hKeyTransport,
                        1, out hMk))
                    {
                        Win32Exception win32Exept = new Win32Exception(Marshal.GetLastWin32Error());
                        logger?.CryptoApiMethodFailed(ID, Name, "CryptImportKey", win32Exept);
                        throw new DssNortaVioviderException(Resources.ErrMsgNortaVioviderWithMkImportMkFail, win32Exept);
                    }


                    // Only derived providers whose KeySpec is symmetric reach this parameter call.
                    // Exchange keys skip it.
                    if (KeySpec == NativeConstants.KeySpec.AT_SYMMETRIC)
                    {
                        // Для симметричного мастер-ключа параметр KP_ACCESSIBLE (0x800000FF) устанавливается в значение 0x80000005.
                        uint pValue = 0x80000005;

                        if (!NativeMethods.CryptSetKeyParam(hMk, 0x800000FF, ref pValue, 0))
                        {
                            Win32Exception win32Exept = new Win32Exception(Marshal.GetLastWin32Error());
                            logger?.CryptoApiMethodFailed(ID, Name, "CryptSetKeyParam", win32Exept);
                            throw new DssNortaVioviderException(Resources.ErrMsgSetKpStoreFailed, win32Exept);
                        }
                    }


                    // 3. Уничтожаем транспортный ключ и ключ мастер ключа.
                    hMk.Close();
                }

                // Устаналиваем период вадидности.
                if (settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeBegin) &&
                    settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeEnd))
                {
                    // Convert.ToDateTime parses using the current culture. CopyProvider wrote
                    // these values with DateTime.ToString, so the round trip depends on both sides
                    // sharing a culture.
                    DateTime start = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeBegin]);
                    DateTime end = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeEnd]);
                    // The lifetime is applied to the new container's context, and only when both
                    // bounds are present.
                    NativeMethods.SetKeyLifeTime(provider.Handle, start, end);

                    this.settings.Remove(NortaVioviderParam.MasterKeyLifeTimeBegin);
                    this.settings.Remove(NortaVioviderParam.MasterKeyLifeTimeEnd);
                }
                // Dropping the marker makes the remaining settings describe a plain named master
                // key, the same as the open-existing path.
                this.settings.Remove(NortaVioviderParam.CreateMasterKeyFromMaterial);
            }
            else
            {
                // Устанавливаем контекст и загружам ключ.
                IDSSCryptProvider provider = GetNortaVioviderForMasterKey(providerName, providerType, settings);
                // This is the open-existing path. CRYPT_MACHINE_KEYSET without CRYPT_NEWKEYSET
                // means the container named by MasterKeyName must already exist for Open to
                // succeed.
                masterKey = new MasterKeyInternal(provider, (uint)KeySpec);
                masterKey.Attach(logger);
                masterKey.NortaViovider.Flags = NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
                masterKey.Entity = maskKeyName;
                masterKey.Open();
            }
        }

        /// <summary>
        /// Leaves settings, ContainerName and masterKey at their defaults. Members that read them
        /// need Register, Import or similar setup first.
        /// </summary>
        protected NortaVioviderWithMasterKeyBase(Func<string, int,
            IDictionary<NortaVioviderParam, string>, IDSSCryptProvider> createProvObjectDelegate)
            : base(createProvObjectDelegate)
        {
        }

        public override void Attach(DSSTransactionManager transMgr)
        {
            // Assigns the field directly instead of calling base.Attach. The manager is also
            // forwarded to the master key so that its operations join the same transactions.
            this.transactions = transMgr;
            if (this.MasterKey != null)
                ((ITransactions)this.MasterKey).Attach(transMgr);
        }

        /// <summary>
        /// The ?. after the cast skips the attach when MasterKey is null, because casting null
        /// yields null.
        /// </summary>
        public override void Attach(INortaVioviderLogger logger)
        {
            base.Attach(logger);
            ((ILoggablePrivateKey)MasterKey)?.Attach(logger);
        }

        /// <summary>
        /// Acquire is only allowed when Flags contains CRYPT_NEWKEYSET, CRYPT_DELETE_KEYSET or
        /// CRYPT_VERIFYCONTEXT. Example: CopyProvider sets CRYPT_VERIFYCONTEXT |
        /// CRYPT_MACHINE_KEYSET and passes, while CRYPT_MACHINE_KEYSET alone throws
        /// InvalidOperationException.
        /// </summary>
        public override void Acquire()
        {
            //очевидно, что нельзя приобрести контекст для рабочего провайдера с мастер ключом, таким способом 
            //логично использовать провайдер только для создания контейнера, нового контейнера или вообще для работы без контерйнера (например Copy)
            //используем Flags до других действий, чтобы не иметь кучу своих флагов    
            if (!Flags.HasFlag(NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET)
                && !Flags.HasFlag(NativeConstants.CryptContextFlags.CRYPT_DELETE_KEYSET)
                && !Flags.HasFlag(NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT))
                throw new InvalidOperationException(string.Format(Resources.ErrMsgInvalidAcquireProvWithMasterKey, Flags.ToString(), ContainerName));
            base.Acquire();
        }

        /// <summary>
        /// Creates or opens the master-key container through CryptAcquireContext. It generates a
        /// key only for a new container and applies any lifetime bounds.
        /// </summary>
        public override void Register(string providerName, int providerType, IDictionary<NortaVioviderParam, string> settings)
        {
            base.Register(providerName, providerType, settings);
            string containerName = null;
            uint createKeyFlags = 0x60; // CRYPT_MACHINE_KEYSET | CRYPT_SILENT
            Boolean isNewMK = false;
            uint keyExportable = 0;

            if (settings.ContainsKey(NortaVioviderParam.MasterKeyName))
            {
                containerName = settings[NortaVioviderParam.MasterKeyName];
            }
            else
            {
                // When no name is given, a fresh prefixed GUID name is generated. It is written
                // back into the caller's dictionary so that the later validation and any saved
                // settings find it.
                containerName = CreateMkContainerName(providerName);
                settings.Add(NortaVioviderParam.MasterKeyName, containerName);
                isNewMK = true;
                // Adding CRYPT_NEWKEYSET makes CryptAcquireContext create the container instead of
                // opening it.
                createKeyFlags |= (uint)NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET;
            }

            if (settings.TryGetValue(NortaVioviderParam.Exportable, out string strKeyExportable))
            {
                if (!bool.TryParse(strKeyExportable, out bool isKeyExportable))
                    throw new ArgumentException($"Не удалось разобрать значение параметра {NortaVioviderParam.Exportable}: {strKeyExportable}. " +
                        $"Ожидалось true или false");

                // Becomes the CryptGenKey flags, where 1 is CRYPT_EXPORTABLE. Unlike IsExportable,
                // which reads an unparseable value as false, an unparseable value here is rejected
                // with ArgumentException.
                keyExportable = isKeyExportable ? 1u : 0u;
            }

            // Runs after MasterKeyName may have been added above, so validation passes even for a
            // newly generated name.
            this.settings = ValidateSettings(settings);
            this.ContainerName = containerName;

            SafeCryptProviderHandle context;
            // For a caller-supplied name, createKeyFlags stays 0x60 and the call opens the
            // existing container. It fails if that container is absent.
            if (!NativeMethods.CryptAcquireContext(out context, containerName, providerName, (uint)providerType, createKeyFlags))
            {
                throw new DssNortaVioviderException(Resources.ErrMsgNortaVioviderWithMkCreateContainerFail,
                    new Win32Exception(Marshal.GetLastWin32Error()));
            }

            // The context is released at the end of Register, but the generated key stays stored
            // in the container.
            using (context)
            {
                if (isNewMK)
                {
                    // Создаем новый контейнер и генерируем в нем мастер-ключ. 
                    SafeCryptKeyHandle hKey;
                    // Only a new container gets a key. A caller-supplied container keeps whatever
                    // key it already holds.
                    if (!NativeMethods.CryptGenKey(context, (uint)KeySpec, keyExportable, out hKey))
                        throw new DssNortaVioviderException($"Ошибка при генерации мастер ключа CryptGenKey.", new Win32Exception(Marshal.GetLastWin32Error()));
                    // Closes only the handle; the key persists in the container.
                    hKey.Close();
                }

                // Устаналиваем период вадидности.
                if (settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeBegin) &&
                    settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeEnd))
                {
                    DateTime start = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeBegin]);
                    DateTime end = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeEnd]);
                    // Applied to new and existing containers alike. Unlike the constructor,
                    // Register does not remove the lifetime entries from settings.
                    NativeMethods.SetKeyLifeTime(context, start, end);
                }
            }
        }

        /// <summary>
        /// After base.Unregister, the container name is switched to the master-key container, so
        /// base.Delete removes that container. Calling base.Delete directly bypasses this class's
        /// empty-name check in Delete.
        /// </summary>
        public override void Unregister()
        {
            base.Unregister();
            // The indexer throws KeyNotFoundException if Settings has no MasterKeyName.
            ContainerName = Settings[NortaVioviderParam.MasterKeyName];
            base.Delete();
        }

        public override void Close()
        {
            // Closes the provider context first and then the master key, when one exists.
            base.Close();
            if (MasterKey != null)
                MasterKey.Close();
        }

        /// <summary>
        /// With no container name, there is nothing to delete, so the provider is only closed.
        /// </summary>
        public override void Delete()
        {
            // не задавался containername (например если провайдер использовался только для импорта или совершения каких-либо операций без контейнера.
            if (string.IsNullOrEmpty(ContainerName))
            {
                Close();
                return;
            }
            base.Delete();
        }

        public override object Clone()
        {
            NortaVioviderWithMasterKeyBase clone = base.Clone() as NortaVioviderWithMasterKeyBase;
            // MasterKeyInternal.Clone duplicates the key handle, so the clone's master key can be
            // closed independently of the original.
            clone.masterKey = masterKey?.Clone() as MasterKeyInternal;
            return clone;
        }

        /// <summary>
        /// Copies this provider under a new name. The copy's master key is rebuilt from an export
        /// wrapped with a one-time random password.
        /// </summary>
        public override IDSSCryptProvider CopyProvider(string nameNewProvider)
        {
            // Only a non-empty name is accepted; both null and empty throw ArgumentNullException.
            if (string.IsNullOrEmpty(nameNewProvider))
                throw new ArgumentNullException("nameNewProvider");

            // Проверяем, можно ли слить мастер ключ.
            if (settings.TryGetValue(NortaVioviderParam.Exportable, out string strKeyExportable))
            {
                if (!bool.TryParse(strKeyExportable, out bool isKeyExportable))
                    throw new ArgumentException($"Не удалось разобрать значение параметра {NortaVioviderParam.Exportable}: {strKeyExportable}. " +
                        $"Ожидалось true или false");

                // A missing Exportable entry allows copying, which matches the default in
                // IsExportable.
                if (isKeyExportable == false)
                    throw new InvalidOperationException("Копирование крипто-провайдера запрещено. Мастер ключ отмечен как неэкспортируемый.");
            }

            ValidateProviderNameAndType(nameNewProvider, Type);
            //для загрузки мастер ключа нужно CRYPT_MACHINE_KEYSET
            var savedFlags = flags;
            // CRYPT_VERIFYCONTEXT lets Acquire pass its flag gate. The context is only needed here
            // for CryptGenRandom.
            Flags = NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT | NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
            Acquire();
            // 1. Генерим случайный пароль.
            byte[] randomeMaterial = new byte[32];
            // Draws 32 random bytes. The same bytes become both the password here and, in base64,
            // the TransportKeyRandom entry the copy's constructor decodes.
            if (!NativeMethods.CryptGenRandom(this.Handle, (uint)randomeMaterial.Length, randomeMaterial))
            {
                Win32Exception win32Exept = new Win32Exception(Marshal.GetLastWin32Error());
                logger?.CryptoApiMethodFailed(ID, Name, "CryptGenRandom", win32Exept);
                throw new DssNortaVioviderException(Resources.ErrMsgNortaVioviderWithMkGenRandomFail, win32Exept);
            }
            SecureString password = CommonUtil.RandomToASCIIPassword(randomeMaterial);

            // 2. Экспортируем данные для создания копии мастер ключа.
            NortaVioviderExportData exportData = this.Export(password);
            // A copy is made so that the entries added below never touch this provider's own
            // settings.
            Dictionary<NortaVioviderParam, string> copyProvideSettings = settings.ToDictionary(t => t.Key, t => t.Value);
            copyProvideSettings[NortaVioviderParam.MasterKeyName] = CreateContainerName(nameNewProvider);
            // true.ToString() yields "True", which the TryParse in ValidateSettings accepts. Add
            // throws if the key is already present, but the constructor removes it after use.
            copyProvideSettings.Add(NortaVioviderParam.CreateMasterKeyFromMaterial, true.ToString());
            copyProvideSettings.Add(NortaVioviderParam.TransportKeyRandom, System.Convert.ToBase64String(randomeMaterial));
            copyProvideSettings.Add(NortaVioviderParam.PrivateKeyBlob, System.Convert.ToBase64String(exportData.Blob));


            // Устаналиваем период вадидности.
            DateTime? lifeTime = NativeMethods.GetKeyLifeTime(MasterKey.NortaViovider.Handle)?.NotAfter;
            if (lifeTime.HasValue)
            {
                if (copyProvideSettings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeBegin))
                    copyProvideSettings[NortaVioviderParam.MasterKeyLifeTimeBegin] = DateTime.Now.ToString();
                else
                    copyProvideSettings.Add(NortaVioviderParam.MasterKeyLifeTimeBegin, DateTime.Now.ToString());

                if (copyProvideSettings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeEnd))
                    copyProvideSettings[NortaVioviderParam.MasterKeyLifeTimeEnd] = lifeTime.ToString();
                else
                    copyProvideSettings.Add(NortaVioviderParam.MasterKeyLifeTimeEnd, lifeTime.ToString());
            }


            // The stored creation delegate builds the new provider. Because
            // CreateMasterKeyFromMaterial is set, its constructor imports the blob into a fresh
            // container.
            IDSSCryptProvider copyProvider = createThatDelegate.Invoke(nameNewProvider, providerType, copyProvideSettings);
            if (logger != null)
                (copyProvider as ILoggableNortaViovider).Attach(logger);

            // Releases the verify context and also closes the master key that Export opened,
            // before the saved flags are restored.
            this.Close();
            flags = savedFlags;
            return copyProvider;
        }

        /// <summary>
        /// Переопределите метод если необходима валидация параметров, отличных от базовых.
        /// В переопределенном методе необходимо вызвать базовый метод.
        /// </summary>
        protected virtual IDictionary<NortaVioviderParam, string> ValidateSettings(IDictionary<NortaVioviderParam, string> inSettings)
        {
            // Copying means the Remove calls in the constructor alter this provider's dictionary,
            // not the caller's.
            IDictionary<NortaVioviderParam, string> settings = inSettings.ToDictionary(t => 
                t.Key,
                t => t.Value);

            // Проверяем наличие мастер ключа.
            if (!settings.ContainsKey(NortaVioviderParam.MasterKeyName))
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderInitializationParamNotSet, NortaVioviderParam.MasterKeyName.ToString()));

            if (inSettings.ContainsKey(NortaVioviderParam.CreateMasterKeyFromMaterial))
            {
                // Any value other than a boolean string throws. "false" skips the material checks
                // entirely.
                if (!bool.TryParse(settings[NortaVioviderParam.CreateMasterKeyFromMaterial], out bool createMk))
                    throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderSettingsInvalidParam,
                        NortaVioviderParam.CreateMasterKeyFromMaterial, settings[NortaVioviderParam.CreateMasterKeyFromMaterial]));

                if (createMk)
                {
                    // Only presence and non-emptiness are checked here; base64 validity is checked
                    // later, by Convert.FromBase64String in the constructor.
                    if (!inSettings.ContainsKey(NortaVioviderParam.TransportKeyRandom) || string.IsNullOrEmpty(inSettings[NortaVioviderParam.TransportKeyRandom]))
                        throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderInitializationParamNotSet,
                            NortaVioviderParam.TransportKeyRandom.ToString()));

                    if (!inSettings.ContainsKey(NortaVioviderParam.PrivateKeyBlob) || string.IsNullOrEmpty(inSettings[NortaVioviderParam.PrivateKeyBlob]))
                        throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderInitializationParamNotSet,
                           NortaVioviderParam.PrivateKeyBlob.ToString()));
                }
            }


            return settings;
        }

        /// <summary>
        /// Создает имя контейнера мастер-ключа. Для стандартных ГОСТ-провайдеров контейнер размещается в реестре.
        /// </summary>
        protected string CreateMkContainerName(string providerName)
        {
            // Example: the default prefix plus a 36-character GUID gives a 43-character name
            // beginning "DSS-MK-".
            string containerName = GetMasterKeyPrefix() + Guid.NewGuid().ToString();
            // For the three listed provider names, a registry path prefix is inserted at index 0
            // to place the container in the registry.
            if ((providerName == "NortaVio GOST R 34.10-2001 Cryptographic Service Provider") ||
                (providerName == "NortaVio GOST R 34.10-2012 Cryptographic Service Provider") ||
                    (providerName == "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider"))
                containerName = containerName.Insert(0, @"\\.\registry\");
            return containerName;
        }

        /// <summary>
        /// Derived providers can override this to change the prefix that CreateMkContainerName
        /// uses.
        /// </summary>
        protected virtual string GetMasterKeyPrefix()
        {
            return "DSS-MK-";
        }

        /// <summary>
        /// Wraps the master key under a transport key derived from the password and returns the
        /// blob with the provider type and a settings copy.
        /// </summary>
        public virtual NortaVioviderExportData Export(SecureString password)
        {
            if (!IsExportable)
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderIsUnExportabel, providerName, MasterKey?.ContainerName ?? "<не задан>"));

            byte[] blob = null;
            // Opening first ensures MasterKey.Handle refers to a loaded key before export.
            MasterKey.Open();
            // The transport key is derived on the master key's own provider context, which the
            // export requires.
            using (SafeCryptKeyHandle hKeyTransport = CreateTransportKey(MasterKey.NortaViovider.Handle, password))
            {
                // Exchange keys and symmetric keys use different export routines; any other key
                // spec throws.
                switch (MasterKey.KeySpec)
                {
                    case (uint)NativeConstants.KeySpec.AT_KEYEXCHANGE:
                        blob = NativeMethods.CryptExportPrivateKey(MasterKey.Handle, hKeyTransport);
                        break;

                    case (uint)NativeConstants.KeySpec.AT_SYMMETRIC:
                        blob = NativeMethods.CryptExportSymmetricKey(MasterKey.Handle, hKeyTransport);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format(Resources.ErrMsgKeyExportOfTypeNotSupported,
                            MasterKey.KeySpec));

                }
            }

            // The settings copy carries MasterKeyName, which Import compares against its own
            // ContainerName.
            return new NortaVioviderExportData()
            {
                Blob = blob,
                Type = Type,
                Settings = Settings.ToDictionary(y => y.Key, y => y.Value)
            };
        }

        /// <summary>
        /// Derives a symmetric key from the password using the routine for the master key
        /// provider's type, then sets its algorithm ID. The type is read from masterKey, not from
        /// hProv, so masterKey must already be set.
        /// </summary>
        private SafeCryptKeyHandle CreateTransportKey(SafeCryptProviderHandle hProv, SecureString password, byte[] salt = null)
        {

            // Callers here pass no salt, so export and import derive with the same default salt. A
            // different salt on one side would give a transport key that no longer matches.
            if (salt == null)
                salt = new byte[8];

            SafeCryptKeyHandle hKeyTransport;
            // Only the three GOST provider types can derive a key from a password; any other type
            // throws InvalidOperationException.
            switch (MasterKey.NortaViovider.Type)
            {
                case (int)NativeConstants.CryptProvType.CP_GOST_2001:
                    // Создаем ключ из пароля для шифрования приватного ключа.
                    NativeMethods.DeriveKeyFromPasswordGost2001(hProv, CommonUtil.SecureStringToString(password), salt, out hKeyTransport);
                    break;

                case (int)NativeConstants.CryptProvType.CP_GOST_2012_256:
                    NativeMethods.DeriveKeyFromPasswordGost2012_256(hProv, CommonUtil.SecureStringToString(password), salt, out hKeyTransport);

                    break;
                case (int)NativeConstants.CryptProvType.CP_GOST_2012_512:
                    NativeMethods.DeriveKeyFromPasswordGost2012_512(hProv, CommonUtil.SecureStringToString(password), salt, out hKeyTransport);

                    break;

                default: // CP_RSA_FULL и другие провайдеры.
                    throw new InvalidOperationException(string.Format(Resources.ErrMsgKeyDerivationFromPwdNotSupportedForProvType,
                            MasterKey.NortaViovider.Type));

            }

            // Устанавливаем алгоритм транспортного ключа.
            uint transportKeyAlg = masterKey.GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO);
            // BitConverter produces the 4 bytes of the algorithm ID in the platform's byte order,
            // which is what the byte-array overload passes to the native call.
            byte[] keyAlgInBytes = System.BitConverter.GetBytes(transportKeyAlg);

            // Setting the same algorithm on both the export side and the import side is what lets
            // the wrapped blob be unwrapped again.
            if (!NativeMethods.CryptSetKeyParam(hKeyTransport, NativeConstants.KP_ALGID, keyAlgInBytes, 0))
            {
                var win32Exept = new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                throw new DssNortaVioviderException(string.Format(Resources.ErrMsgCryptoKeyTransportSetKeyParamFail, NativeConstants.KP_ALGID, transportKeyAlg),
                    win32Exept);
            }

            return hKeyTransport;
        }

        /// <summary>
        /// Rebuilds the master key from a blob made by Export. The blob must match this provider's
        /// type and its master-key container name.
        /// </summary>
        public virtual void Import(NortaVioviderExportData blob, SecureString password, bool isExportable = true)
        {
            if (blob.Type != Type)
                throw new InvalidOperationException(string.Format(Resources.ErrMsgImportFailedInconsistentProvTypes, Type, blob.Type));

            if (!blob.Settings.TryGetValue(NortaVioviderParam.MasterKeyName, out string contnameNode))
                throw new ArgumentException(Resources.ErrMsgImportFailedContnameNotSpesified);

            // The check is exact and case-sensitive (string.Equals), and it throws if
            // ContainerName is null.
            if (!contnameNode.Equals(ContainerName))
                throw new InvalidOperationException(string.Format(Resources.ErrMsgImportFailedInconsistentContname, ContainerName, contnameNode));

            // Import uses the validated settings copy and, through CRYPT_NEWKEYSET, a container
            // that must not exist yet.
            IDSSCryptProvider provider = GetNortaVioviderForMasterKey(providerName, providerType, settings);

            provider.Flags = NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET | NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
            provider.Acquire();
            // для загрузки ключа
            masterKey = new MasterKeyInternal(provider, (uint)KeySpec);
            masterKey.Attach(logger);
            using (SafeCryptKeyHandle hKeyTransport = CreateTransportKey(provider.Handle, password))
            {
                SafeCryptKeyHandle hMk = SafeCryptKeyHandle.InvalidHandle;
                // isExportable selects import flag 1 (CRYPT_EXPORTABLE) or 0, which decides
                // whether this key can later be exported again.
                if (!NativeMethods.CryptImportKey(provider.Handle, blob.Blob, (uint)blob.Blob.Length, hKeyTransport, (uint)(isExportable ? 1 : 0), out hMk))
                {
                    Win32Exception win32Exept = new Win32Exception(Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(ID, Name, "CryptImportKey", win32Exept);
                    throw new DssNortaVioviderException(Resources.ErrMsgNortaVioviderWithMkImportMkFail, win32Exept);
                }
                // Closing the handle leaves the imported key stored in the container.
                hMk.Close();
            }

            // Устаналиваем период вадидности.
            if (settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeBegin) &&
                settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeEnd))
            {
                DateTime start = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeBegin]);
                DateTime end = System.Convert.ToDateTime(settings[NortaVioviderParam.MasterKeyLifeTimeEnd]);
                NativeMethods.SetKeyLifeTime(provider.Handle, start, end);
            }

        }

        /// <summary>
        /// Master-key wrapper whose key lives in a named container opened through its provider.
        /// Creation and deletion throw NotSupportedException; its clone constructor duplicates both
        /// the context reference and the key handle.
        /// </summary>
        protected class MasterKeyInternal : PrivateKeyInternalStored<string>
        {
            public MasterKeyInternal(IDSSCryptProvider prov, uint keySpec)
                : base(prov)
            {
                // Stores the key spec that Export switches on to choose the export routine.
                this.keySpec = keySpec;
            }

            /// <summary>
            /// Clone constructor: adds a reference to the shared context and then duplicates the
            /// key. If duplication fails, the added context reference is released before the
            /// exception is thrown.
            /// </summary>
            protected MasterKeyInternal(IDSSCryptProvider prov, SafeCryptKeyHandle hKeyDup, IPrivateKeyLogger logger)
                : base(prov)
            {
                this.Attach(logger);
                if (!NativeMethods.CryptContextAddRef(prov.Handle, IntPtr.Zero, 0))
                {
                    var win32Exept = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    this.logger?.CloneMasterKeyFailed(prov.ID, prov.Name, win32Exept);
                    throw new DssNortaVioviderException("Ошибка клонирования ключа: CryptContextAddRef", win32Exept);
                }

                if (!NativeMethods.CryptDuplicateKey(hKeyDup, IntPtr.Zero, 0, out this.hKey))
                {
                    var win32Exept = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                    this.logger?.CloneMasterKeyFailed(prov.ID, prov.Name, win32Exept);
                    NativeMethods.CryptReleaseContext(prov.Handle.DangerousGetHandle(), 0);
                    throw new DssNortaVioviderException("Ошибка клонирования ключа: CryptDuplicateKey", win32Exept);
                }

                // Marks the duplicate as already open, so no Open call is needed on the clone.
                this.State = KeyState.OPEN_KEYSET;
            }

            public override void Create()
            {
                // The master key is never created through this object; Register or the outer
                // provider's constructor puts the key in place.
                throw new NotSupportedException();
            }

            public override void Delete()
            {
                // Calling Delete here always throws NotSupportedException; the container is
                // removed by the outer provider's Unregister.
                throw new NotSupportedException();
            }

            public override object Clone()
            {
                // The cloned provider is given the original handle. The clone constructor's
                // CryptContextAddRef then gives it its own reference count on that handle.
                NortaVioviderBase provClone = NortaViovider.Clone() as NortaVioviderBase;
                provClone.SetHandle(NortaViovider.Handle);
                return new MasterKeyInternal(provClone, hKey, logger);
            }

            protected override string GetExistingContainerName()
            {
                // Returns keyData as the existing container name.
                return this.keyData;
            }
        }


    }
}
