/*
 * Coordinates provider records and live provider objects: DssNortaVioviderDataManager keeps the
 * store records and DssNortaVioviderFactory builds a provider object from a record's description.
 * InitializeNortaVioviders must run before GetProviderObject, which serves only from the cache
 * that call builds. Most other operations create a short-lived object, use it and close it in
 * finally. Registration and copying do the container work first and the record second under one
 * DSSTransactionManager, and its rollback is switched off only after both succeed. Most id-based
 * calls resolve the description through Find, which throws ArgumentException for an unknown id.
 */
namespace NortaVio.DSS.Common.Cryptography.Managers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Threading.Tasks;
    using NortaVio.DSS.Common.Cryptography.Data;
    using NortaVio.DSS.Common.Cryptography.Enums;
    using NortaVio.DSS.Common.Cryptography.Interfaces;
    using NortaVio.DSS.Common.Cryptography.Native;
    using NortaVio.DSS.Common.Cryptography.Properties;
    using NortaVio.DSS.Common.Utils;

    /// <summary>
    /// Менеджер криптопровайдеров: записи хранилища (<see cref="DssNortaVioviderDataManager"/>) и
    /// объекты провайдеров, которые по ним создаёт <see cref="DssNortaVioviderFactory"/>.
    /// Изменения записей вместе с регистрацией объекта выполняются в одной транзакции.
    /// </summary>
    public class DssNortaVioviderManager : IDisposable
    {
        private readonly DssNortaVioviderDataManager dataManager;
        private readonly DssNortaVioviderFactory factory;
        /// <summary>
        /// Null until InitializeNortaVioviders runs; each run replaces it with a new dictionary.
        /// </summary>
        private ConcurrentDictionary<Guid, IDSSCryptProvider> providerObjects;

        public DssNortaVioviderManager(IDssNortaVioviderStore store, INortaVioviderManagerLogger logger)
        {
            dataManager = new DssNortaVioviderDataManager(store);
            factory = new DssNortaVioviderFactory(logger);
        }

        /// <param name="assemblyResolver">Загружает сборки типов провайдеров (например, из каталога плагинов).</param>
        public DssNortaVioviderManager(IDssNortaVioviderStore store, INortaVioviderManagerLogger logger, Func<AssemblyName, Assembly> assemblyResolver)
        {
            dataManager = new DssNortaVioviderDataManager(store);
            factory = new DssNortaVioviderFactory(assemblyResolver, logger);
        }

        public IReadOnlyList<NortaVioviderDescription> NortaVioviderDescriptions => dataManager.NortaVioviderDescriptions;

        public IReadOnlyList<NortaVioviderTypeDescription> NortaVioviderTypes => dataManager.NortaVioviderTypes;

        public NortaVioviderDescription this[Guid id] => Find(id);

        public IReadOnlyDictionary<NortaVioviderParam, string> GroupSettings(Guid groupId) => dataManager.GroupsDescription[groupId];

        /// <summary>
        /// Создаёт объекты включённых провайдеров. Возвращает false, если хотя бы один не создан.
        /// </summary>
        public bool InitializeNortaVioviders(bool initParallel = false)
        {
            // Filled separately and assigned at the end, so readers see either the previous cache
            // or the complete new one.
            var objects = new ConcurrentDictionary<Guid, IDSSCryptProvider>();
            // Only ever set to false, so concurrent writes from Parallel.ForEach cannot turn it
            // back to true.
            bool allCreated = true;
            Action<NortaVioviderDescription> init = desc =>
            {
                try
                {
                    objects[desc.ID] = factory.CreateFromDescription(desc);
                }
                catch (Exception)
                {
                    // A provider that fails to create is left out of the cache, so later
                    // GetProviderObject calls for it throw ArgumentException.
                    allCreated = false;
                }
            };
            // Disabled providers get no object; the list is materialized once so both branches
            // walk the same snapshot.
            var enabled = NortaVioviderDescriptions.Where(d => d.IsEnabled).ToList();
            if (initParallel)
                Parallel.ForEach(enabled, init);
            else
                enabled.ForEach(init);
            providerObjects = objects;
            return allCreated;
        }

        /// <summary>
        /// Объект провайдера, созданный <see cref="InitializeNortaVioviders"/>.
        /// </summary>
        public IDSSCryptProvider GetProviderObject(Guid id)
        {
            if (providerObjects == null)
                throw new InvalidOperationException(Resources.ErrMsgNortaVioviderObjectsNotInitialized);
            // Covers both disabled providers and providers whose creation failed.
            if (!providerObjects.TryGetValue(id, out var provider))
                throw new ArgumentException(Resources.ErrMsgActiveNortaVioviderObjectNotFound);
            return provider;
        }

        /// <summary>
        /// Проверяет провайдер: создаёт его объект, открывает контекст и проверяет срок мастер-ключа.
        /// </summary>
        public bool TestProvider(Guid id, out Exception exception)
        {
            exception = null;
            IDSSCryptProvider provider = null;
            try
            {
                provider = factory.CreateFromDescription(Find(id));
                SafeCryptProviderHandle hProv;
                // A provider with a master key is checked through the master key's provider
                // handle. Others are opened as a verify context on the machine keyset, which needs
                // no container, just to prove the provider loads.
                if (provider is IDSSNortaVioviderWithMasterKey withMasterKey)
                {
                    hProv = withMasterKey.MasterKey.NortaViovider.Handle;
                }
                else
                {
                    provider.Flags = NativeConstants.CryptContextFlags.CRYPT_VERIFYCONTEXT | NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
                    provider.Acquire();
                    hProv = provider.Handle;
                }
                var period = NativeMethods.GetKeyLifeTime(hProv);
                // No stored period, or one without an end, counts as a pass; only an end already
                // before local DateTime.Now fails the test.
                if (period != null && period.HasNotAfter && period.NotAfter.Value < DateTime.Now)
                    throw new DssNortaVioviderException(string.Format(Resources.ErrMsgTestProvKeyExpired, provider.Name));
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
            finally
            {
                // Null-safe because Find or the factory may throw before a provider exists.
                provider?.Close();
            }
        }

        /// <summary>
        /// Регистрирует новый провайдер (создаёт его контейнер) и добавляет его запись в новую группу.
        /// </summary>
        public Guid RegisterNortaViovider(string providerName, int providerType, IDictionary<NortaVioviderParam, string> settings,
            NortaVioviderTypeDescription typeDesc)
        {
            using (var trans = new DSSTransactionManager())
            {
                // The container is registered before the record is written, so a failure in either
                // step leaves EnableRollback set when the using block disposes the transaction.
                var provider = factory.Register(providerName, providerType, settings, typeDesc, trans);
                dataManager.Attach(trans);
                var id = dataManager.Create(providerName, providerType, provider.Settings, typeDesc);
                trans.EnableRollback = false;
                return id;
            }
        }

        /// <summary>
        /// Копирует включённый провайдер группы под другим именем провайдера; копия попадает в ту же группу.
        /// </summary>
        public Guid CopyNortaViovider(Guid groupId, string newProviderName)
        {
            // The source is the first provider the enabled-only query returns; a group with none
            // throws before any transaction starts.
            var source = dataManager.GetNortaViovidersInGroup(groupId, true).FirstOrDefault()
                ?? throw new InvalidOperationException(Resources.ErrMsgActiveNortaVioviderForCopyNotFoundInGroup);
            using (var trans = new DSSTransactionManager())
            {
                var copy = factory.Copy(source, newProviderName, trans);
                dataManager.Attach(trans);
                var id = dataManager.CreateFrom(source, newProviderName);
                // If the copy reports its own MasterKeyName, it overrides the value taken over
                // from the source record.
                if (copy.Settings.TryGetValue(NortaVioviderParam.MasterKeyName, out var masterKeyName))
                    dataManager.SetProperty(id, NortaVioviderParam.MasterKeyName, masterKeyName);
                trans.EnableRollback = false;
                return id;
            }
        }

        public void EnableProvider(Guid id) => dataManager.SetState(Find(id).ID, true);

        /// <summary>
        /// Отключает провайдер. Последний включённый провайдер группы отключается только с force:
        /// от него зависят ключи группы.
        /// </summary>
        public void DisableProvider(Guid id, bool force)
        {
            var desc = Find(id);
            // Only the last enabled provider is protected. In a group with enabled A and disabled
            // B, disabling A needs force, while disabling B skips the check because B is not
            // enabled.
            if (!force && desc.IsEnabled && dataManager.GetNortaViovidersInGroup(desc.GroupID, true).Count() == 1)
                throw new InvalidOperationException(Resources.ErrMsgNortaVioviderDeleteOrDisableFailHasRelatedData);
            dataManager.SetState(id, false);
        }

        /// <summary>
        /// Удаляет контейнер провайдера и его запись. Последний провайдер группы удаляется только с force.
        /// </summary>
        public void RemoveProvider(Guid id, bool force)
        {
            var desc = Find(id);
            // Counts all providers of the group, enabled or not, unlike DisableProvider.
            if (!force && dataManager.GetNortaViovidersInGroup(desc.GroupID).Count() == 1)
                throw new InvalidOperationException(Resources.ErrMsgNortaVioviderDeleteOrDisableFailHasRelatedData);
            // The container goes first, so if Unregister throws, the record stays in the store.
            factory.Unregister(desc);
            dataManager.Delete(id);
            // Null-conditional because the cache exists only after InitializeNortaVioviders.
            providerObjects?.TryRemove(id, out _);
        }

        /// <summary>
        /// Переносит провайдер, единственный в своей группе, в группу провайдеров того же типа.
        /// </summary>
        public void GroupProvider(Guid id, Guid targetGroupId)
        {
            var desc = Find(id);
            // The provider must be alone, so its old group is left empty.
            if (dataManager.GetNortaViovidersInGroup(desc.GroupID).Count() != 1)
                throw new InvalidOperationException(Resources.ErrMsgNortaVioviderGroupFailedNotOneProvInGroup);
            // An empty target group passes with no checks; otherwise every member must share both
            // the provider type and the type description id.
            foreach (var target in dataManager.GetNortaViovidersInGroup(targetGroupId))
            {
                if (target.Type != desc.Type)
                    throw new InvalidOperationException(Resources.ErrMsgNortaVioviderSourceAndTargetProvTypeMismatch);
                if (target.TypeDescription?.ID != desc.TypeDescription?.ID)
                    throw new InvalidOperationException(Resources.ErrMsgNortaVioviderSourceAndTargetDssCryptoTypeMismatch);
            }
            dataManager.Group(id, targetGroupId);
        }

        /// <summary>
        /// Выносит провайдер в новую группу с настройками прежней.
        /// </summary>
        public void UngroupProvider(Guid id)
        {
            var desc = Find(id);
            // A provider alone in its group has no group to leave.
            if (dataManager.GetNortaViovidersInGroup(desc.GroupID).Count() == 1)
                throw new InvalidOperationException(Resources.ErrMsgNortaVioviderUngroupFailedOnlyOneProvInGroup);
            dataManager.Ungroup(id);
        }

        public void SetDescription(Guid id, string description) => dataManager.SetProperty(Find(id).ID, NortaVioviderParam.DESCRIPTION, description);

        /// <summary>
        /// Stored as text; an order of 3 becomes "3".
        /// </summary>
        public void SetOrder(Guid id, int order) => dataManager.SetProperty(Find(id).ID, NortaVioviderParam.ORDER, order.ToString());

        public void SetMasterKeyName(Guid id, string masterKeyName) => dataManager.SetProperty(Find(id).ID, NortaVioviderParam.MasterKeyName, masterKeyName);

        /// <summary>
        /// Stores the text "False".
        /// </summary>
        public void SetNotExportable(Guid id) => dataManager.SetProperty(Find(id).ID, NortaVioviderParam.Exportable, false.ToString());

        /// <summary>
        /// Записывает в настройки провайдера срок действия мастер-ключа, прочитанный из его контейнера.
        /// </summary>
        public void SyncKeyLifeTimeWithConfiguration(Guid id)
        {
            var provider = factory.CreateFromDescription(Find(id));
            try
            {
                // A provider without a master key gets a NotSupportedException.
                var masterKey = (provider as IDSSNortaVioviderWithMasterKey)?.MasterKey
                    ?? throw new NotSupportedException(string.Format(Resources.ErrMsgNortaVioviderExportInterdaceNotSupported, provider.Name));
                var period = NativeMethods.GetKeyLifeTime(masterKey.NortaViovider.Handle);
                // Each bound is written only when present, formatted by DateTime.ToString in the
                // current culture; with no period nothing changes.
                if (period?.NotBefore != null)
                    dataManager.SetProperty(id, NortaVioviderParam.MasterKeyLifeTimeBegin, period.NotBefore.Value.ToString());
                if (period?.NotAfter != null)
                    dataManager.SetProperty(id, NortaVioviderParam.MasterKeyLifeTimeEnd, period.NotAfter.Value.ToString());
            }
            finally
            {
                // Closes even when the provider has no master key or the read fails.
                provider.Close();
            }
        }

        /// <summary>
        /// Export and import both work on a temporary provider object and close it whatever the
        /// outcome; a provider without IDSSNortaVioviderExportable makes Exportable throw
        /// NotSupportedException.
        /// </summary>
        public NortaVioviderExportData ExportProvider(Guid id, SecureString password)
        {
            var provider = factory.CreateFromDescription(Find(id));
            try
            {
                return Exportable(provider).Export(password);
            }
            finally
            {
                provider.Close();
            }
        }

        public void ImportProvider(Guid id, NortaVioviderExportData data, SecureString password, bool isExportable)
        {
            var provider = factory.CreateFromDescription(Find(id));
            try
            {
                Exportable(provider).Import(data, password, isExportable);
            }
            finally
            {
                provider.Close();
            }
        }

        public void Dispose()
        {
            dataManager.Dispose();
        }

        private static IDSSNortaVioviderExportable Exportable(IDSSCryptProvider provider)
        {
            return provider as IDSSNortaVioviderExportable
                ?? throw new NotSupportedException(string.Format(Resources.ErrMsgNortaVioviderExportInterdaceNotSupported, provider.Name));
        }

        private NortaVioviderDescription Find(Guid id)
        {
            // Reads the description list from the data manager on every call; in the setters,
            // Find(id).ID serves only to check that the id exists.
            return NortaVioviderDescriptions.FirstOrDefault(d => d.ID == id)
                ?? throw new ArgumentException(Resources.ErrMsgNortaVioviderNotFoundById);
        }
    }
}
