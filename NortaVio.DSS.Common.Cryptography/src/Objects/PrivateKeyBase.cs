/*
 * Base for a private key bound to one cryptographic provider, plus extension methods that build
 * transport and session keys through native CryptoAPI calls. The constructor requires a provider
 * and starts the key in the NOT_INITIALIZED state. Depending on that state, the Pin setter either
 * stores a new PIN with its SHA-1 hash or checks a PIN against that hash; Close resets the state
 * and drops the hash. GetAlgorithmForType maps the provider's type to one of several fixed tables
 * of algorithm identifiers, and the extension methods use it to choose hash and cipher algorithms.
 * Each native failure is passed to the optional logger and rethrown as a provider exception that
 * carries the Win32 error.
 */
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NortaVio.DSS.Common.Cryptography.Objects
{
    /// <summary>
    /// Класс, реализующий функциональность личного ключа. Используется транзакционность.
    /// </summary>
    public abstract class PrivateKeyBase : IDSSPrivateKey, IDSSSupportedCryptoAlgorithm, ITransactions, ILoggablePrivateKey, ICloneable
    {
        #region Variables

        /// <summary>
        /// Set only by Attach(DSSTransactionManager), which also attaches the same manager to the
        /// provider.
        /// </summary>
        protected DSSTransactionManager transactions;
        /// <summary>
        /// Backing value for KeySpec. The constructor sets it to AT_KEYEXCHANGE, and only derived
        /// classes can change it, through the protected setter.
        /// </summary>
        protected uint keySpec;
        /// <summary>
        /// Drives both Pin and Close. NOT_INITIALIZED means no key has been opened or created, so
        /// Pin stores a new value and Close returns without doing anything.
        /// </summary>
        protected KeyState State { get; set; }

        /// <summary>
        /// Plain PIN, stored only by the Pin setter while the key is uninitialized. The getter
        /// turns null into an empty string.
        /// </summary>
        protected string pinCode;
        /// <summary>
        /// Base64 text of the SHA-1 of the PIN, compared by ValidatePin. Close sets it back to null
        /// together with the state.
        /// </summary>
        protected string hashedPinCode;

        /// <summary>
        /// Текущий криптопровайдер.
        /// </summary>
        protected IDSSCryptProvider nortaViovider;

        /// <summary>
        /// Optional. Every use in this class goes through ?., so a null logger only skips logging.
        /// </summary>
        protected IPrivateKeyLogger logger;

        #endregion Variables

        #region IDSSPrivateKey members

        /// <summary>
        /// Спецификация ключа - по умолчанию - создание обмена
        /// </summary>
        public uint KeySpec
        {
            get => keySpec;
            protected set => keySpec = value;
        }

        /// <summary>
        /// Внутренний объект, отвечающий за работу с криптопровайдером и получением ключей
        /// </summary>
        public virtual IDSSCryptProvider NortaViovider => nortaViovider;

        /// <summary>
        /// Setting depends on State. On a fresh key (NOT_INITIALIZED) the value is hashed, handed
        /// to the provider and kept. In any other state it is only checked against the stored hash
        /// and nothing changes; a mismatch throws. Reading is protected, so outside code can set
        /// the PIN but not read it.
        /// </summary>
        public virtual string Pin
        {
            // Lazily replaces a null PIN with an empty string, so derived classes never receive
            // null from this getter.
            protected get => pinCode ?? (pinCode = string.Empty);
            set
            {
                if (State != KeyState.NOT_INITIALIZED)
                {
                    // для ключа из существующего контейнера ValidatePin
                    ValidatePin(value);
                }
                else
                {
                    // для ключа из нового контейнера
                    hashedPinCode = CalculateSha1(value ?? string.Empty);
                    // The hash above treats null as an empty string, the same way ValidatePin
                    // does, so a null PIN later validates the same as an empty one. The provider
                    // still receives the value unchanged.
                    NortaViovider.Pin = value;

                    pinCode = value;
                }
            }
        }

        public abstract object Entity { get; set; }

        /// <summary>
        /// Открытие существующего ключа
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// Создание ключа
        /// </summary>
        public abstract void Create();

        /// <summary>
        /// Удаление ключа вместе с контейнером
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Native key handle. It stays InvalidHandle until a derived class assigns it, and Close
        /// closes it.
        /// </summary>
        public SafeCryptKeyHandle Handle { get => hKey; }

        public virtual string ContainerName => NortaViovider.ContainerName;

        /// <summary>
        /// Смена пин-кода
        /// </summary>
        /// <param name="newPin">Новый пин-код</param>
        public abstract void ChangePin(string newPin);

        #endregion IDSSPrivateKey members

        #region Dictionaries

        /// <summary>
        /// Tables chosen by provider type in GetAlgorithmForType. Entries with value 0 are still
        /// present, so looking one up returns 0 instead of throwing NotSupportedException.
        /// </summary>
        private IReadOnlyDictionary<CryptoAlgorithmType, uint> supportedAlgsGost2001 = new ReadOnlyDictionary<CryptoAlgorithmType, uint>(
           new Dictionary<CryptoAlgorithmType, uint>
           {
                { CryptoAlgorithmType.HASH, NativeMethods.CALG_GR3411 }, // CALG_GR3411
                { CryptoAlgorithmType.HASH_WITH_KEY, 0 },
                { CryptoAlgorithmType.SYMMETRIC,  26142 }, //CALG_G28147
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_SIMPLE, 26144 }, //CALG_SIMPLE_EXPORT
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO, 26143 }, //CALG_PRO_EXPORT
                { CryptoAlgorithmType.UNKNOWN, 0 },
           });

        /// <summary>
        /// Differs from the 2001 table only in HASH and SYMMETRIC_TRANSPORT_PRO. The 512 table
        /// below differs from this one only in HASH.
        /// </summary>
        private IReadOnlyDictionary<CryptoAlgorithmType, uint> supportedAlgsGost2012 = new ReadOnlyDictionary<CryptoAlgorithmType, uint>(
          new Dictionary<CryptoAlgorithmType, uint>
          {
                { CryptoAlgorithmType.HASH, 32801 }, //CALG_GR3411_2012_256
                { CryptoAlgorithmType.HASH_WITH_KEY, 0 },
                { CryptoAlgorithmType.SYMMETRIC, 26142 }, //CALG_G28147
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_SIMPLE, 26144 }, //CALG_SIMPLE_EXPORT
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO, 26145 }, //CALG_PRO12_EXPORT
                { CryptoAlgorithmType.UNKNOWN, 0 },
          });

        private IReadOnlyDictionary<CryptoAlgorithmType, uint> supportedAlgsGost2012Strong = new ReadOnlyDictionary<CryptoAlgorithmType, uint>(
        new Dictionary<CryptoAlgorithmType, uint>
        {
                { CryptoAlgorithmType.HASH, 32802 }, //CALG_GR3411_2012_512
                { CryptoAlgorithmType.HASH_WITH_KEY, 0 },
                { CryptoAlgorithmType.SYMMETRIC, 26142 }, //CALG_G28147
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_SIMPLE, 26144 }, //CALG_SIMPLE_EXPORT
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO, 26145 }, //CALG_PRO12_EXPORT
                { CryptoAlgorithmType.UNKNOWN, 0 },
        });

        /// <summary>
        /// Unlike the GOST tables, HASH_WITH_KEY is non-zero here, and both transport entries equal
        /// SYMMETRIC.
        /// </summary>
        private IReadOnlyDictionary<CryptoAlgorithmType, uint> supportedAlgsMS_CSP_1 = new ReadOnlyDictionary<CryptoAlgorithmType, uint>(
          new Dictionary<CryptoAlgorithmType, uint>
          {
                { CryptoAlgorithmType.HASH, 32772 }, //SHA1
                { CryptoAlgorithmType.HASH_WITH_KEY, 32777 }, //HMAC
                { CryptoAlgorithmType.SYMMETRIC, 26115 }, //3DES
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_SIMPLE, 26115 },
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO, 26115 },
                { CryptoAlgorithmType.UNKNOWN, 0 },
          });

        /// <summary>
        /// Shared by PROV_RSA_AES and provider type 16. SYMMETRIC_TRANSPORT_SIMPLE equals
        /// SYMMETRIC, while SYMMETRIC_TRANSPORT_PRO holds a different value.
        /// </summary>
        private IReadOnlyDictionary<CryptoAlgorithmType, uint> supportedAlgsMS_CSP_24 = new ReadOnlyDictionary<CryptoAlgorithmType, uint>(
        new Dictionary<CryptoAlgorithmType, uint>
        {
                { CryptoAlgorithmType.HASH, 32780 }, //SHA256
                { CryptoAlgorithmType.HASH_WITH_KEY, 32777 }, //HMAC
                { CryptoAlgorithmType.SYMMETRIC, 26126 }, //AES-128
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_SIMPLE, 26126 },
                { CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO, 26128 }, //AES-256
                { CryptoAlgorithmType.UNKNOWN, 0 },
        });

        #endregion Dictionaries

        #region Constructor
        /// <summary>
        /// Rejecting a null provider here lets the other members dereference nortaViovider without
        /// their own checks.
        /// </summary>
        public PrivateKeyBase(IDSSCryptProvider provider)
        {
            nortaViovider = provider ?? throw new ArgumentNullException(nameof(provider));

            // По умолчанию указываем на создание ключа обмена.
            keySpec = NativeMethods.AT_KEYEXCHANGE;

            // изначально ключ "пустой"
            State = KeyState.NOT_INITIALIZED;
        }

        #endregion Constructor

        #region Fields
        /// <summary>
        /// Описатель криптографического ключа.
        /// </summary>
        protected SafeCryptKeyHandle hKey = SafeCryptKeyHandle.InvalidHandle;

        #endregion Fields

        #region Methods


        /// <summary>
        /// Derived classes are expected to override this; the base version throws
        /// NotImplementedException.
        /// </summary>
        public virtual object Clone()
        {
            throw new NotImplementedException("Clone should be implemented in derived class.");
        }

        /// <summary>
        /// Подключает объект к менеджеру транзакций
        /// </summary>
        /// <param name="transMgr"></param>
        public virtual void Attach(DSSTransactionManager transMgr)
        {
            // The manager is stored first and then handed to the provider through a cast to
            // ITransactions. If the provider does not implement that interface, the cast throws
            // InvalidCastException after the field is already set.
            transactions = transMgr;

            ((ITransactions)this.NortaViovider).Attach(transMgr);
        }

        /// <summary>
        /// Replaces any previous logger. Passing null turns logging off, since logger calls here
        /// are null-conditional.
        /// </summary>
        public void Attach(IPrivateKeyLogger logger)
        {
            this.logger = logger;
        }


        /// <summary>
        /// Метод освобождения ресурсов (closes openned container)
        /// </summary>
        public virtual void Close()
        {
            // ключ уже пустой - ничего не делаем
            if (State.HasFlag(KeyState.NOT_INITIALIZED) || State.HasFlag(KeyState.DELETE_KEYSET))
            {
                // Nothing to release: either no key was opened, or the keyset was deleted.
                // Handles, provider and hash are left as they are.
                return;
            }
            // hKey starts as InvalidHandle, so a key that never received a handle skips this
            // close.
            if (!hKey.IsInvalid)
            {
                hKey.Close();
            }

            if (NortaViovider != null)
            {
                NortaViovider.Close();
            }

            // после Close ключ тоже можно считать пустым
            State = KeyState.NOT_INITIALIZED;
            // Clearing the hash along with the state means the next Pin set stores a new PIN
            // instead of validating against the old one.
            hashedPinCode = null;
        }

        /// <summary>
        /// Узнать идентификатор алгоритма по типу алгоритма
        /// </summary>
        /// <param name="type">Тип алгоритма</param>
        /// <returns>Идентификатор алгоритма CryptoAPI</returns>
        public uint GetAlgorithmForType(CryptoAlgorithmType type)
        {
            //для разных типов криптопровайдеров клиент спрашивает алгоритм..
            IReadOnlyDictionary<CryptoAlgorithmType, uint> algDict = null;
            // Chooses the table by provider type. For example, a PROV_GOST_2012_256 provider
            // returns 32801 for HASH and 26145 for SYMMETRIC_TRANSPORT_PRO.
            switch (nortaViovider.Type)
            {
                case NativeMethods.PROV_GOST_2001_DH:
                    {
                        algDict = supportedAlgsGost2001;
                        break;
                    }
                case NativeMethods.PROV_GOST_2012_256:
                    {
                        algDict = supportedAlgsGost2012;
                        break;
                    }
                case NativeMethods.PROV_GOST_2012_512:
                    {
                        algDict = supportedAlgsGost2012Strong;
                        break;
                    }
                case NativeMethods.PROV_RSA_FULL:
                    {
                        algDict = supportedAlgsMS_CSP_1;
                        break;
                    }
                case NativeMethods.PROV_RSA_AES:
                    {
                        algDict = supportedAlgsMS_CSP_24;
                        break;
                    }
                // Type 16 shares the AES table, so it returns the same identifiers as
                // PROV_RSA_AES.
                case 16: // PROV_EC_ECDSA_FULL
                    {
                        algDict = supportedAlgsMS_CSP_24;
                        break;
                    }
                default:
                    // Any other provider type is rejected before a table lookup; the message
                    // includes the provider's type and name.
                    throw new NotImplementedException(
                        $"Тип криптопровайдера [{nortaViovider.Type}] не поддерживается. " +
                        $"Имя криптопровайдера [{nortaViovider.Name}]");
            }

            //..или типа алгоритма
            if (!algDict.TryGetValue(type, out var result))
            {
                // Reached only when the chosen table has no entry for the type. An entry present
                // with value 0 is returned as 0.
                throw new NotSupportedException(
                    $"Криптопровайдер [Тип:{nortaViovider.Type}][Имя:{nortaViovider.Name}] не поддерживает " +
                    $"алгоритм [{type.ToString()}]");
            }
            return result;
        }

        protected void ValidatePin(string pin)
        {
            // Hashes the candidate the same way the setter does (null becomes empty, then UTF-8,
            // SHA-1, Base64) and compares ordinally, ignoring case. Only the hashes are compared,
            // never the PIN text itself.
            if (!String.Equals(CalculateSha1(pin ?? string.Empty), hashedPinCode, StringComparison.OrdinalIgnoreCase))
            {
                // The warning is logged before the throw, so the failed attempt is recorded even
                // if the caller catches the exception.
                logger?.WarningValidateHashedPinFailed(NortaViovider.ID, NortaViovider.Name);

                throw new DssNortaVioviderException("Введён неправильный пин-код для доступа к ключу.");
            }
        }

        protected string CreateContainerName()
        {
            // Guid.NewGuid makes each call return a distinct name: DSS- followed by the
            // 36-character hyphenated GUID.
            string containerName = "DSS-" + Guid.NewGuid();

            // Exact, case-sensitive comparison against three fixed provider names. Any other name,
            // including one that differs only in case, keeps the bare DSS- name.
            if (NortaViovider.Name == "NortaVio GOST R 34.10-2001 Cryptographic Service Provider" ||
                NortaViovider.Name == "NortaVio GOST R 34.10-2012 Cryptographic Service Provider" ||
                NortaViovider.Name == "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider")
            {
                // The C# literal produces the characters \\.\registry\ placed in front, giving a
                // result such as \\.\registry\DSS-<guid>.
                containerName = containerName.Insert(0, "\\\\.\\registry\\");
            }

            return containerName;
        }

        /// <summary>
        ////Высчитывает SHA-1 Хэш от переданного в value значения
        /// </summary>
        /// <param name="value">Строка, от которой необходимо вычислить хэш</param>
        private static string CalculateSha1(string value)
        {
            // The input is encoded as UTF-8, so the hash depends on the exact characters. The 20
            // hash bytes become a 28-character Base64 string.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(value);
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            return Convert.ToBase64String(sha1.ComputeHash(data));
        }

        #endregion Methods
    }

    /// <summary>
    /// Extension methods on IDSSPrivateKey that build symmetric keys from a public key blob or from
    /// random data. Each uses the source's provider for native calls and the source's
    /// GetAlgorithmForType to pick algorithms.
    /// </summary>
    public static class PrivateKeyExtensions
    {
        /// <summary>
        /// Works in fixed steps: import the blob using the source key, set its IV and SYMMETRIC
        /// algorithm, hash that imported key, then the seed, then a non-empty pin, derive an
        /// exportable SYMMETRIC key from the hash, and finally switch its algorithm to
        /// SYMMETRIC_TRANSPORT_PRO. Changing the order of the hashed inputs changes the derived
        /// key.
        /// </summary>
        public static void CreateTransportKey(
            this IDSSPrivateKey source,
            byte[] publicKeyBlob,
            byte[] seed,
            byte[] iv,
            byte[] pin,
            out SafeCryptKeyHandle hTransportKey,
            IPrivateKeyLogger logger)
        {
            // Blob, seed and iv must be non-empty, but pin only has to be non-null. An empty pin
            // is accepted and simply left out of the hash later.
            if (publicKeyBlob == null || publicKeyBlob.Length == 0)
            {
                throw new ArgumentException(
                    Properties.Resources.ErrMsgCryptoKeyTransportInvalidParamPublicBlob);
            }

            if (seed == null || seed.Length == 0)
            {
                throw new ArgumentException(
                    Properties.Resources.ErrMsgCryptoKeyTransportInvalidParamSeed);
            }

            if (iv == null || iv.Length == 0)
            {
                throw new ArgumentException(
                    Properties.Resources.ErrMsgCryptoKeyTransportInvalidParamIV);
            }

            if (pin == null)
            {
                throw new ArgumentException(
                    Properties.Resources.ErrMsgCryptoKeyTransportInvalidParamPin);
            }

            //открытый ключ
            SafeCryptKeyHandle hPubKey = SafeCryptKeyHandle.InvalidHandle;
            // source.Handle is passed as the key used for the import, so the source must already
            // hold a valid key handle before this call.
            if (!NativeMethods.CryptImportKey(source.NortaViovider.Handle, publicKeyBlob, (uint)publicKeyBlob.Length, source.Handle, NativeMethods.EXPORTABLE, out hPubKey))
            {
                // The last Win32 error is read right after the failed call and before logging, so
                // any work the logger does cannot overwrite it.
                var win32Ex = new System.ComponentModel.Win32Exception(
                    System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptImportKey), win32Ex);
                throw new DssNortaVioviderException(Properties.Resources.ErrMsgCryptoKeyTransportImportPubKeyFail, win32Ex);
            }

            // hPubKey is disposed when this block ends, on success or on exception. Only the
            // derived hTransportKey outlives it.
            using (hPubKey)
            {
                //инициализируем ключ PubKey IV
                if (!NativeMethods.CryptSetKeyParam(hPubKey, NativeMethods.KP_IV, iv, 0))
                {
                    var win32Ex = new System.ComponentModel.Win32Exception(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptSetKeyParam), win32Ex);
                    throw new DssNortaVioviderException(string.Format(
                        Properties.Resources.ErrMsgCryptoKeyTransportSetKeyParamFail,
                        NativeMethods.KP_IV.ToString(),
                        iv.ToString()), win32Ex);
                }

                //"инициализируем ключ PubKey KP_ALGID"
                byte[] byteKP_ALGID = BitConverter.GetBytes(source.GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC));
                // KP_ALGID takes the SYMMETRIC identifier as the 4 bytes BitConverter produces for
                // a uint; on a 2012-256 provider that identifier is 26142.
                if (!NativeMethods.CryptSetKeyParam(hPubKey, NativeMethods.KP_ALGID, byteKP_ALGID, 0))
                {
                    var win32Ex = new System.ComponentModel.Win32Exception(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptSetKeyParam), win32Ex);
                    throw new DssNortaVioviderException(string.Format(
                        Properties.Resources.ErrMsgCryptoKeyTransportSetKeyParamFail,
                        NativeMethods.KP_ALGID.ToString(),
                        byteKP_ALGID.ToString()), win32Ex);
                }

                // "Создаем хеш сессионного ключа для обмена"
                SafeCryptHashHandle hHashKEK = SafeCryptHashHandle.InvalidHandle;

                // The hash algorithm also comes from the provider's table, for example 32802 on a
                // PROV_GOST_2012_512 provider.
                if (!NativeMethods.CryptCreateHash(
                    source.NortaViovider.Handle,
                    source.GetAlgorithmForType(CryptoAlgorithmType.HASH),
                    IntPtr.Zero,
                    0,
                    out hHashKEK))
                {
                    var win32Ex = new System.ComponentModel.Win32Exception(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptCreateHash), win32Ex);
                    throw new DssNortaVioviderException(
                        Properties.Resources.ErrMsgCryptoKeyTransportCreateHashFail, win32Ex);
                }

                // The hash handle is released when this block ends, after CryptDeriveKey has
                // consumed it.
                using (hHashKEK)
                {
                    // "Вычисляем ключ шифрования ключей на основе https://tools.ietf.org/html/rfc4357#section-6.3
                    if (!NativeMethods.CryptHashSessionKey(hHashKEK, hPubKey, 0))
                    {
                        var win32Ex = new System.ComponentModel.Win32Exception(
                            System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                        logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptHashSessionKey), win32Ex);
                        throw new DssNortaVioviderException(
                            Properties.Resources.ErrMsgCryptoKeyTransportHashSessionKeyFail, win32Ex);
                    }

                    // The seed is hashed after the imported key, so the derived key depends on
                    // both, in that order.
                    if (!NativeMethods.CryptHashData(hHashKEK, seed, (uint)seed.Length, 0))
                    {
                        var win32Ex = new System.ComponentModel.Win32Exception(
                            System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                        logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptHashData), win32Ex);
                        throw new DssNortaVioviderException(string.Format(
                            Properties.Resources.ErrMsgCryptoKeyTransportHashDataFail, "seed"), win32Ex);
                    }

                    // An empty pin adds nothing to the hash, so the derived key then depends only
                    // on the imported key and the seed.
                    if (pin != null && pin.Length != 0)
                    {
                        if (!NativeMethods.CryptHashData(hHashKEK, pin, (uint)pin.Length, 0))
                        {
                            var win32Ex = new System.ComponentModel.Win32Exception(
                                System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                            logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptHashData), win32Ex);
                            throw new DssNortaVioviderException(string.Format(
                                Properties.Resources.ErrMsgCryptoKeyTransportHashDataFail, "pin"), win32Ex);
                        }
                    }

                    // EXPORTABLE allows the derived key to be exported later. On success the
                    // caller receives hTransportKey and is responsible for it.
                    if (!NativeMethods.CryptDeriveKey(
                        source.NortaViovider.Handle,
                        source.GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC),
                        hHashKEK,
                        NativeMethods.EXPORTABLE,
                        out hTransportKey))
                    {
                        var win32Ex = new System.ComponentModel.Win32Exception(
                            System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                        logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptDeriveKey), win32Ex);
                        throw new DssNortaVioviderException(
                            Properties.Resources.ErrMsgCryptoKeyTransportDeriveFail, win32Ex);
                    }
                }
            }

            // After derivation the key's algorithm is switched to SYMMETRIC_TRANSPORT_PRO, for
            // example 26145 on a 2012 provider or 26143 on a 2001 one.
            var dd = BitConverter.GetBytes(source.GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO));
            if (!NativeMethods.CryptSetKeyParam(hTransportKey, NativeMethods.KP_ALGID, dd, 0))
            {
                var win32Ex = new System.ComponentModel.Win32Exception(
                   System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptSetKeyParam), win32Ex);
                throw new DssNortaVioviderException(
                    string.Format(Properties.Resources.ErrMsgCryptoKeyTransportSetKeyParamFail,
                    NativeMethods.KP_ALGID.ToString(),
                    dd.ToString()), win32Ex);
            }
        }

        /// <summary>
        /// Convenience overload that runs the derivation on the source key's own provider handle.
        /// </summary>
        public static void CreateSessionTransportKey(
            this IDSSPrivateKey source,
            byte[] rnd,
            UInt32 algID,
            out SafeCryptKeyHandle hSessionTransport,
            IPrivateKeyLogger logger,
            uint hashAldID = 0)
        {
            CreateSessionTransportKey(source, source.NortaViovider.Handle, rnd, algID, out hSessionTransport, logger, hashAldID);
        }

        /// <summary>
        /// Builds a session key from random data: hash rnd, derive a SYMMETRIC key from the hash,
        /// and on GOST providers set its algorithm to algID. hProv performs the hashing and
        /// derivation, while source still supplies the algorithm table, the provider type and the
        /// details for logging.
        /// </summary>
        public static void CreateSessionTransportKey(
            this IDSSPrivateKey source,
            SafeCryptProviderHandle hProv,
            byte[] rnd,
            UInt32 algID,
            out SafeCryptKeyHandle hSessionTransport,
            IPrivateKeyLogger logger,
            uint hashAldID = 0)
        {
            if (rnd == null || rnd.Length == 0)
            {
                throw new ArgumentException(Properties.Resources.ErrMsgCryptoKeyTransportInvalidParamRnd);
            }

            SafeCryptHashHandle hHash = SafeCryptHashHandle.InvalidHandle;
            // A hashAldID of 0 means use the provider's HASH entry; for example, 0 on a
            // PROV_GOST_2012_256 provider gives 32801. Any non-zero value is passed to
            // CryptCreateHash as given.
            uint calgAlgID = hashAldID == 0 ? source.GetAlgorithmForType(CryptoAlgorithmType.HASH) : hashAldID;
            if (!NativeMethods.CryptCreateHash(
                hProv,
                    calgAlgID,
                    IntPtr.Zero,
                    0,
                    out hHash))
            {
                var win32Ex = new System.ComponentModel.Win32Exception(
                    System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptCreateHash), win32Ex);
                throw new DssNortaVioviderException(
                    Properties.Resources.ErrMsgCryptoKeyTransportCreateHashFail, win32Ex);
            }

            // hHash is released when this block ends, after the derivation below has used it.
            using (hHash)
            {
                if (!NativeMethods.CryptHashData(hHash, rnd, (uint)rnd.Length, 0))
                {
                    var win32Ex = new System.ComponentModel.Win32Exception(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptHashData), win32Ex);
                    throw new DssNortaVioviderException(
                        string.Format(Properties.Resources.ErrMsgCryptoKeyTransportHashDataFail, "rnd"), win32Ex);
                }

                // The flags are 0 here, unlike the EXPORTABLE flag in CreateTransportKey, so this
                // key is not created exportable.
                if (!NativeMethods.CryptDeriveKey(
                    hProv,
                    source.GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC),
                    hHash,
                    0,
                    out hSessionTransport))
                {
                    var win32Ex = new System.ComponentModel.Win32Exception(
                        System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptDeriveKey), win32Ex);
                    throw new DssNortaVioviderException(
                        Properties.Resources.ErrMsgCryptoKeyTransportDeriveFail, win32Ex);
                }

                // Only the three GOST provider types change the key's algorithm. On RSA providers
                // and type 16, algID is ignored and the key keeps its SYMMETRIC algorithm.
                if (source.NortaViovider.Type == NativeMethods.PROV_GOST_2001_DH || source.NortaViovider.Type == NativeMethods.PROV_GOST_2012_256 || source.NortaViovider.Type == NativeMethods.PROV_GOST_2012_512)
                {
                    // algID is written as its 4 BitConverter bytes, the same encoding
                    // CreateTransportKey uses for KP_ALGID.
                    byte[] dd = BitConverter.GetBytes(algID);
                    if (!NativeMethods.CryptSetKeyParam(hSessionTransport, NativeMethods.KP_ALGID, dd, 0))
                    {
                        var win32Ex = new System.ComponentModel.Win32Exception(
                           System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                        logger?.CryptoApiMethodFailed(source.NortaViovider.ID, source.NortaViovider.Name, nameof(NativeMethods.CryptSetKeyParam), win32Ex);
                        throw new DssNortaVioviderException(
                            string.Format(Properties.Resources.ErrMsgCryptoKeyTransportSetKeyParamFail,
                            NativeMethods.KP_ALGID.ToString(),
                            algID.ToString()), win32Ex);
                    }
                }
            }
        }
    }
}
