/*
 * Contracts for a provider object over a CryptoAPI context on a key container, the private key it
 * hands out, optional capabilities and the logger callbacks they report to. The manager finds the
 * optional capabilities by casting a provider against IDSSNortaVioviderWithMasterKey and
 * IDSSNortaVioviderExportable. So an implementation gains master-key, export or import handling
 * just by implementing those interfaces. In the manager, Flags is set before Acquire, Handle is
 * read after it, and Close runs in a finally block. INortaVioviderLogger extends
 * IPrivateKeyLogger, so a provider logger can also be attached to the provider's keys.
 */
namespace NortaVio.DSS.Common.Cryptography.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using NortaVio.DSS.Common.Cryptography.Data;
    using NortaVio.DSS.Common.Cryptography.Enums;
    using NortaVio.DSS.Common.Cryptography.Native;

    /// <summary>
    /// Объект криптопровайдера: контекст CryptoAPI над контейнером ключей.
    /// </summary>
    public interface IDSSCryptProvider : ICloneable
    {
        Guid ID { get; }
        string Name { get; }
        uint Type { get; }
        SafeCryptProviderHandle Handle { get; }
        /// <summary>
        /// Write-only: the PIN can be supplied but never read back through this interface.
        /// </summary>
        string Pin { set; }
        string ContainerName { get; set; }
        /// <summary>
        /// Read by Acquire: TestProvider sets a verify-context, machine-keyset combination here
        /// before calling Acquire on a provider without a master key.
        /// </summary>
        NativeConstants.CryptContextFlags Flags { get; set; }
        /// <summary>
        /// After registration the manager stores these settings in the new record, and after a copy
        /// it reads MasterKeyName from them.
        /// </summary>
        IReadOnlyDictionary<NortaVioviderParam, string> Settings { get; }
        /// <summary>
        /// Takes the provider type as int, while Type exposes it as uint.
        /// </summary>
        void Register(string providerName, int providerType, IDictionary<NortaVioviderParam, string> settings);
        void Unregister();
        void Acquire();
        void Close();
        void Delete();
        IDSSPrivateKey GetPrivateKeyObject();
    }

    /// <summary>
    /// Выбор ALG_ID по назначению алгоритма для типа провайдера.
    /// </summary>
    public interface IDSSSupportedCryptoAlgorithm
    {
        /// <summary>
        /// Maps an algorithm purpose to the ALG_ID the key's provider uses for it.
        /// </summary>
        uint GetAlgorithmForType(CryptoAlgorithmType type);
    }

    /// <summary>
    /// Закрытый ключ в контейнере криптопровайдера.
    /// </summary>
    public interface IDSSPrivateKey : IDSSSupportedCryptoAlgorithm
    {
        uint KeySpec { get; }
        /// <summary>
        /// The provider holding this key; for master keys the manager reads the key period through
        /// this provider's Handle.
        /// </summary>
        IDSSCryptProvider NortaViovider { get; }
        string Pin { set; }
        object Entity { get; set; }
        SafeCryptKeyHandle Handle { get; }
        string ContainerName { get; }
        void Open();
        void Create();
        void Delete();
        void Close();
        void ChangePin(string newPin);
    }

    /// <summary>Копирование провайдера под другим именем.</summary>
    public interface IDSSCopyProvider
    {
        /// <summary>
        /// The manager reads the Settings of the returned object to pick up the copy's master key
        /// name.
        /// </summary>
        IDSSCryptProvider CopyProvider(string nameNewProvider);
    }

    /// <summary>Провайдер с мастер-ключом.</summary>
    public interface IDSSNortaVioviderWithMasterKey
    {
        /// <summary>
        /// TestProvider and SyncKeyLifeTimeWithConfiguration read the key period through
        /// MasterKey.NortaViovider.Handle, not through the provider's own Handle.
        /// </summary>
        IDSSPrivateKey MasterKey { get; }
    }

    /// <summary>Экспорт и импорт мастер-ключа провайдера.</summary>
    public interface IDSSNortaVioviderExportable
    {
        bool IsExportable { get; }
        NortaVioviderExportData Export(SecureString password);
        void Import(NortaVioviderExportData blob, SecureString password, bool isExportable = true);
    }

    /// <summary>Провайдер, принимающий журнал.</summary>
    public interface ILoggableNortaViovider
    {
        void Attach(INortaVioviderLogger logger);
    }

    /// <summary>Ключ, принимающий журнал.</summary>
    public interface ILoggablePrivateKey
    {
        void Attach(IPrivateKeyLogger logger);
    }

    /// <summary>Журнал операций с закрытым ключом.</summary>
    public interface IPrivateKeyLogger
    {
        /// <summary>
        /// Receives the name of the failed CryptoAPI method together with its exception.
        /// </summary>
        void CryptoApiMethodFailed(Guid providerId, string providerName, string methodName, Exception ex);
        void CloneMasterKeyFailed(Guid providerId, string providerName, Exception ex);
        void WarningValidateHashedPinFailed(Guid providerId, string providerName);
        void CheckContainerPinFailed(Guid providerId, string providerName, string containerName, Exception ex);
        void WarningChangePinFailed(Guid providerId, string providerName, Exception ex);
    }

    /// <summary>Журнал операций криптопровайдера.</summary>
    public interface INortaVioviderLogger : IPrivateKeyLogger
    {
        void DeleteKeyContainerFailed(Guid providerId, string providerName, string containerName, Exception ex);
        void ValidateProviderNameAndTypeFailed(Guid providerId, string providerName, uint providerType, Exception ex);
        void GenerateNewKeyContainerFailed(Guid providerId, string providerName, string containerName, Exception ex);
        void OpenVerifyContextFailed(Guid providerId, string providerName, Exception ex);
        void OpenExistingKeyContainerFailed(Guid providerId, string providerName, string containerName, Exception ex);
        void SetPinOnKeyContainerFailed(Guid providerId, string providerName, string containerName, Exception ex);
    }

    /// <summary>Журнал менеджера криптопровайдеров.</summary>
    public interface INortaVioviderManagerLogger
    {
        void CreateProviderObjectFailed(Guid providerId, string providerName, int providerType, Guid groupId, Exception ex);
    }
}
