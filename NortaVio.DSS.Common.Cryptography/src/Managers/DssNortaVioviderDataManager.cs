#region

using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Entities;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Properties;
using NortaVio.DSS.Common.Utils;

#endregion

namespace NortaVio.DSS.Common.Cryptography.Managers
{
    /// <inheritdoc />
    /// <summary>
    /// Менеджер объектов-представлении данных о криптопровайдерах, состояние которых может быть сохранено в транзакции
    /// </summary>
    public sealed class DssNortaVioviderDataManager : ITransactions, IDisposable
    {
        #region Fields

        /// <summary>
        /// Коллекция сущностей групп КП
        /// </summary>
        private IReadOnlyList<Group> providerGroupColl = new List<Group>();

        /// <summary>
        /// Коллекция сущностей КП
        /// </summary>
        private IReadOnlyList<NortaVioviderDescription> providerDescriptionColl = new List<NortaVioviderDescription>();

        /// <summary>
        /// Коллекция описывающих данных групп КП
        /// </summary>
        private IReadOnlyList<GroupDescription> groupDescriptionColl = new List<GroupDescription>();

        /// <summary>
        /// Коллекция типов КП
        /// </summary>
        private IReadOnlyList<NortaVioviderTypeDescription> providerTypeColl = new List<NortaVioviderTypeDescription>();

        /// <summary>
        /// Логический атрибут, определяющий состояние освобождения управляемых ресурсов объекта
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Объект класса, представляющего методы работы с СУБД, которая хранит данные о КП
        /// </summary>
        private IDssNortaVioviderStore dssProvStore;

        /// <summary>
        /// Объект-представитель класса, с помощью методов которого обеспечивается запись транзакций во временное
        /// хранилище и откат к одному из состояний системы, хранящихся в таком хранилище
        /// </summary>
        private DSSTransactionManager transactionMgr;
        #endregion

        #region Properties

        /// <summary>
        /// Коллекция данных об идентификаторах групп КП
        /// </summary>
        public IReadOnlyCollection<Guid> NortaVioviderGroups => providerGroupColl.Select(g => g.ID).ToList().AsReadOnly();

        /// <summary>
        /// Коллекция данных о КП
        /// </summary>
        public IReadOnlyList<NortaVioviderDescription> NortaVioviderDescriptions => providerDescriptionColl;

        /// <summary>
        /// Коллекция описаний групп КП
        /// </summary>
        public Dictionary<Guid, IReadOnlyDictionary<NortaVioviderParam, string>> GroupsDescription
            => groupDescriptionColl.ToDictionary(g => g.ID, g => g.Settings);

        /// <summary>
        /// Коллекция описаний типов КП
        /// </summary>
        public IReadOnlyList<NortaVioviderTypeDescription> NortaVioviderTypes => providerTypeColl;

        /// <summary>
        /// Возвращает описание КП по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор КП</param>
        /// <returns>Описание КП, соответствующего заданному идентификатору</returns>
        public NortaVioviderDescription this[Guid id] => providerDescriptionColl.First(x => x.ID.Equals(id));

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="dssNortaViovStore">Объект класса, обеспечивающего взаимодействие с СУБД, которая хранит данные о КП</param>
        public DssNortaVioviderDataManager(IDssNortaVioviderStore dssNortaViovStore)
        {
            this.dssProvStore = dssNortaViovStore ?? throw new ArgumentNullException(nameof(dssNortaViovStore));
            var tmpProviderTypeColl = new List<NortaVioviderTypeDescription>();
            foreach (var provTypeEntity in dssNortaViovStore.ProviderTypes.ToList())
            {
                var provTypeDesc = new NortaVioviderTypeDescription(provTypeEntity);
                tmpProviderTypeColl.Add(provTypeDesc);
            }
            // Provider types are read once in the constructor and never refreshed, unlike groups
            // and providers.
            providerTypeColl = tmpProviderTypeColl.AsReadOnly();

            // Groups must be loaded before providers, because each provider description looks up
            // its group in groupDescriptionColl.
            InitGroupDescriptions();
            InitProviderDescriptions();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Метод, обеспечивающий формирование коллекции КП, принадлежащих группе, идентификатор которой задается в параметре
        /// </summary>
        /// <param name="groupId">Идентификатор группы, состав КП которой необходимо получить</param>
        /// <param name="activeOnly">Флаг, определяющий нужно ли отфильтровывать из результирующей коллекции неактивные КП 
        /// (true - отфильтровыаются, false - включаются в результирующую коллекцию)</param>
        /// <returns>Коллекция данных о КП, принадлежащих группе, идентификатор которой задается в параметре</returns>
        public IEnumerable<NortaVioviderDescription> GetNortaViovidersInGroup(Guid groupId, bool activeOnly = false)
        {
            // Group existence is checked against the store, not the in-memory view, so the view
            // may be stale relative to this check.
            if (!dssProvStore.Groups.Any(x => x.ID.Equals(groupId)))
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderGroupNotFound, groupId));
            }

            // Non-short-circuit & and | are used; the result matches && and ||. With activeOnly
            // false every provider in the group passes, and with true only enabled ones pass.
            return providerDescriptionColl.Where(x => x.GroupID.Equals(groupId) & (x.IsEnabled | !activeOnly));
        }

        /// <summary>
        /// Метод, обеспечивающий создание нового КП на основе настроек, заданных для КП, сущность которого задается в параметре
        /// </summary>
        /// <param name="nortaVioviderBase">Объект-представитель класса, с использованием которого необходимо создать новый КП</param>
        /// <param name="newNortaVioviderName">Помимо прочего - имя создаваемого КП</param>
        /// <returns>Уникальный идентификатор созданного КП</returns>
        public Guid CreateFrom(NortaVioviderDescription nortaVioviderBase, string newNortaVioviderName)
        {
            if (nortaVioviderBase == null)
            {
                throw new ArgumentNullException(nameof(nortaVioviderBase));
            }

            if (string.IsNullOrEmpty(newNortaVioviderName))
            {
                throw new ArgumentNullException(nameof(newNortaVioviderName));
            }

            // Фиксируем состояние объекта, обеспечивающего доступ к конфигурационным данным КП
            var newProvEntity = new NortaViovider();
            var configMgr = new DssNortaVioviderConfigurationManager(newProvEntity, true);

            // Сохраняем настройки КП, копируя их из настроек исходного КП
            if (!configMgr.LoadConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }
            // Add throws on a duplicate key. If LoadConfiguration already filled Settings with any
            // key present in the source settings, the copy fails here.
            foreach (var setting in nortaVioviderBase.Settings)
            {
                configMgr.Settings.Add(setting.Key, setting.Value);
            }

            if (!configMgr.SaveConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }

            newProvEntity.Type = nortaVioviderBase.Type;
            newProvEntity.Name = newNortaVioviderName;
            newProvEntity.NortaVioviderTypeID = nortaVioviderBase.TypeDescription.ID;
            newProvEntity.GroupID = nortaVioviderBase.GroupID;
            newProvEntity.IsEnabled = true; // по умолчанию, КП включен
            
            // Создаем КП в хранилище данных
            dssProvStore.Create(newProvEntity);   
            // Формируем информацию о транзакции добавления сущности создаваемого КП
            transactionMgr?.Push(DeleteProviderCallBack, newProvEntity);
            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();
            // Формируем информацию о транзакции изменения данных в менеджере
            transactionMgr?.Push(InitProviderDescriptions);

            return newProvEntity.ID;
        }

        /// <summary>
        /// Метод. обеспечивающий создание нового КП
        /// </summary>
        /// <param name="providerName">Имя создаваемого КП</param>
        /// <param name="providerType">Тип создаваемого КП (уникальный идентификатор)</param>
        /// <param name="settings">Настройки создаваемого КП</param>
        /// <param name="typeDesc">Данные о типе создаваемого КП</param>
        public Guid Create(string providerName, int providerType, IReadOnlyDictionary<NortaVioviderParam, string> settings,
            NortaVioviderTypeDescription typeDesc)
        {
            if (string.IsNullOrEmpty(providerName))
            {
                throw new ArgumentNullException(nameof(providerName));
            }

            if (typeDesc == null)
            {
                throw new ArgumentNullException(nameof(typeDesc));
            }

            // Фиксируем состояние объекта, обеспечивающего доступ к конфигурационным данным КП
            var newProvEntity = new NortaViovider();
            var configMgr = new DssNortaVioviderConfigurationManager(newProvEntity, true);

            // Сохраняем настройки КП, за исключением параметров времени жизни ключей, которые сохраняются в
            // настройках группы
            if (!configMgr.LoadConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }

            // The key lifetime values are stripped from the provider's own settings and stored
            // only on the new group below, so they live once per group. The settings passed in
            // replace any that LoadConfiguration produced.
            configMgr.Settings = settings.Where(t => (t.Key != NortaVioviderParam.MasterKeyLifeTimeBegin) &&
                                                     (t.Key != NortaVioviderParam.MasterKeyLifeTimeEnd) &&
                                                     (t.Key != NortaVioviderParam.UserKeysLifeTime))
                .ToDictionary(t => t.Key, t => t.Value);

            if (!configMgr.SaveConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }

            newProvEntity.Type = providerType;
            newProvEntity.Name = providerName;
            newProvEntity.NortaVioviderTypeID = typeDesc.ID;
            newProvEntity.IsEnabled = true; // по умолчанию, КП включен

            // Фиксируем состояние объекта, обеспечивающего доступ к конфигурационным данным группы КП
            var newGroupEntity = new Group();
            var configManager = new DssGroupConfigurationManager(newGroupEntity, true);

            if (!configManager.LoadConfiguration())
            {
                throw new InvalidOperationException(configManager.AggregatedErrorMessage);
            }
            // Сохраняем метку пользовательских настроек (MasterKeyLifeTimeBegin и MasterKeyLifeTimeEnd) в общие 
            // настройки группы
            if (settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeBegin) &&
                settings.ContainsKey(NortaVioviderParam.MasterKeyLifeTimeEnd))
            {
                configManager.Settings.Add(NortaVioviderParam.MasterKeyLifeTimeBegin, settings[NortaVioviderParam.MasterKeyLifeTimeBegin]);
                configManager.Settings.Add(NortaVioviderParam.MasterKeyLifeTimeEnd, settings[NortaVioviderParam.MasterKeyLifeTimeEnd]);
            }
            // Сохраняем время жизни пользовательских ключей в общих настройках группы
            if (settings.ContainsKey(NortaVioviderParam.UserKeysLifeTime))
            {
                configManager.Settings.Add(NortaVioviderParam.UserKeysLifeTime, settings[NortaVioviderParam.UserKeysLifeTime]);
            }
            // Сохраняем настройки группы
            if (!configManager.SaveConfiguration())
            {
                throw new InvalidOperationException(configManager.AggregatedErrorMessage);
            }

            // Формируем информацию об отмене транзакций в менеджере. Undo steps run in reverse
            // order, so these refreshes run after the group and provider created below are deleted.
            transactionMgr?.Push(InitProviderDescriptions);
            transactionMgr?.Push(InitGroupDescriptions);

            // Создание группы КП в хранилище 
            dssProvStore.Create(newGroupEntity);
            // Формируем информацию о транзакции добавления сущности создаваемой группы КП
            transactionMgr?.Push(DeleteGroupCallBack, newGroupEntity);

            // Связываем КП с группой
            newProvEntity.GroupID = newGroupEntity.ID;

            // Создаем КП в хранилище данных
            dssProvStore.Create(newProvEntity);
            // Формируем информацию о транзакции добавления сущности создаваемого КП
            transactionMgr?.Push(DeleteProviderCallBack, newProvEntity);

            // Обновляем информацию о группах КП в менеджере
            InitGroupDescriptions();
            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();

            return newProvEntity.ID;
        }

        /// <summary>
        /// Метод, обеспечивающий удаление КП, идентификатор которого задается в параметре, из БД
        /// </summary>
        /// <param name="nortaVioviderId">Идентификатор КП, который необходимо удалить из БД</param>
        public void Delete(Guid nortaVioviderId)
        {
            var item = dssProvStore.NortaVioviders.FirstOrDefault(x => x.ID.Equals(nortaVioviderId));
            if (item == null)
            {
                // A missing provider is ignored rather than reported, unlike SetState,
                // SetProperty, Ungroup and Group, which throw for an unknown ID.
                return;
            }

            // The count is taken before the delete, so a value of 1 means the group held only this
            // provider and is left empty once it is removed.
            var count = dssProvStore.GetNortaViovidersInGroup(item.GroupID).Count();
            // Удаляем КП из хранилища данных
            dssProvStore.Delete(item);
            // The empty group is deleted with its last provider. No undo step is pushed for either
            // removal, so an attached transaction manager cannot restore them.
            if (count.Equals(1))
            {
                // Удаляем группу, т.к. из нее был удален единственный КП
                dssProvStore.Delete(dssProvStore.GetGroupById(item.GroupID));
                InitGroupDescriptions();
            }

            // Обновляем состояние объекта
            InitProviderDescriptions();
        }

        /// <summary>
        /// Метод, обеспечивающий изменение для КП значения признака, определяющего доступен ли КП для использования
        /// </summary>
        /// <param name="nortaVioviderId">Идентификатор КП, чей признак подлежит изменению</param>
        /// <param name="isEnabled">Значение признака, определяющего доступен ли КП для использования</param>
        public void SetState(Guid nortaVioviderId, bool isEnabled)
        {
            var item = dssProvStore.NortaVioviders.FirstOrDefault(x => x.ID.Equals(nortaVioviderId));
            if (item == null)
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderDataNotFoundByID, nortaVioviderId));
            }
            // Если признак доступности имеет то же значение, что и новое значение признака, ничего не изменяем
            if (item.IsEnabled == isEnabled)
            {
                return;
            }
            // Изменяем признак у объекта-сущности КП
            item.IsEnabled = isEnabled;

            // Обновляем информацию об объекте-сущности КП в хранилище данных
            dssProvStore.Update(item);

            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();
        }

        /// <summary>
        /// Метод, обеспечивающий установление значения, заданного в параметре, для параметра настроек КП
        /// </summary>
        /// <param name="nortaVioviderId">Идентификатор КП, чьи настройки подлежат изменению</param>
        /// <param name="paramName">Имя устанавливаемого параметра</param>
        /// <param name="paramValue">Устанавливаемое значение параметра</param>
        public void SetProperty(Guid nortaVioviderId, NortaVioviderParam paramName, string paramValue)
        {
            // В качестве сущности КП, подлежащей обработке, используем сущность, хранящуюкся в хранилище данных
            var item = dssProvStore.NortaVioviders.FirstOrDefault(x => x.ID.Equals(nortaVioviderId));
            if (item == null)
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderDataNotFoundByID, nortaVioviderId));
            }

            // Фиксируем состояние объекта, обеспечивающего доступ к конфигурационным данным КП
            var configMgr = new DssNortaVioviderConfigurationManager(item, true);
            if (!configMgr.LoadConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }

            // Оформляем данные о свойстве для сохранения в БД
            if (configMgr.Settings.ContainsKey(paramName))
            {
                configMgr.Settings[paramName] = paramValue;
            }
            else
            {
                configMgr.Settings.Add(paramName, paramValue);
            }

            if (!configMgr.SaveConfiguration())
            {
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            }

            // Обновляем информацию об объекте-сущности КП в хранилище данных
            dssProvStore.Update(item);

            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();
        }

        /// <summary>
        /// Метод, обеспечивающий:
        /// 1) создание новой группы КП, сущность которой пополняется данными, содержащимися в БД о группе КП, к которой в
        /// настоящий момент относится КП, идентификатор которого задается в параметре.
        /// 2) изменение данных о группе КП для сущности того КП, идентификатор которого задается в параметре. Для этого
        /// устанавливается связь между КП и новой группой КП (границы действия атрибутов КП с заданным идентификатором и уже
        /// имеющихся атрибутов - "КП/Группа" меняются)
        /// </summary>
        /// <param name="nortaVioviderId">Идентификатор КП для объекта-представителя которого формируется новая группа</param>
        public void Ungroup(Guid nortaVioviderId)
        {
            // Получаем данные о КП из хранилища
            var item = dssProvStore.NortaVioviders.FirstOrDefault(x => x.ID.Equals(nortaVioviderId));
            if (item == null)
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderDataNotFoundByID, nortaVioviderId));
            }

            // Получаем данные из БД о группе КП, к которой в настоящий момент относится КП, идентификатор которого
            // задается в параметре
            var oldGroup = dssProvStore.GetGroupById(item.GroupID);

            // Помещаем в сущность группы, связанной с КП, данные о группе КП, к которой в настоящий момент относится КП, 
            // идентификатор которого задается в параметре
            var newGroupEntity = new Group { Settings = oldGroup.Settings };

            // Создаем новую группу КП 
            dssProvStore.Create(newGroupEntity);
            // Формируем информацию о транзакции добавления сущности создаваемой группы КП
            transactionMgr?.Push(DeleteGroupCallBack, newGroupEntity);

            // Связываем КП с группой
            item.GroupID = newGroupEntity.ID;

            // Обновляем информацию о КП в хранилище данных
            dssProvStore.Update(item);

            // Формируем информацию о транзакции обновления данных о КП
            transactionMgr?.Push(RestoreOriginalGroup, item, oldGroup.ID);

            // Обновляем информацию о группах КП в менеджере
            InitGroupDescriptions();
            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();
        }

        /// <summary>
        /// Метод, обеспечивающий перемещение КП, идентификатор которого задается в параметре, в группу c заданным идентификатором
        /// </summary>
        /// <param name="nortaVioviderId">Идентификатор КП</param>
        /// <param name="targetGroupID">Идентификатор группы, в которую необходимо переместить КП</param>
        public void Group(Guid nortaVioviderId, Guid targetGroupID)
        {
            // Получаем данные о КП из хранилища
            var item = dssProvStore.NortaVioviders.FirstOrDefault(x => x.ID.Equals(nortaVioviderId));
            if (item == null)
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderDataNotFoundByID, nortaVioviderId));
            }

            // Получаем данные о группе, в которую перемещается КП, из хранилища
            var targetGroup = dssProvStore.Groups.FirstOrDefault(x => x.ID.Equals(targetGroupID));
            if (targetGroup == null)
            {
                throw new ArgumentException(string.Format(Resources.ErrMsgNortaVioviderGroupNotFound, targetGroupID));
            }

            // Получаем данные из БД о группе КП, к которой в настоящий момент относится КП, идентификатор которого
            // задается в параметре
            var oldGroup = dssProvStore.GetGroupById(item.GroupID);

            // В сущность КП записываем данные о перемещаемой группе
            item.GroupID = targetGroup.ID;

            // Обновляем информацию о КП в хранилище данных
            dssProvStore.Update(item);

            // Формируем информацию о транзакции обновления данных о КП
            transactionMgr?.Push(RestoreOriginalGroup, item, oldGroup.ID);

            // Обновляем информацию о КП в менеджере
            InitProviderDescriptions();
        }
        #endregion

        #region Implementation-specific methods

        /// <summary>
        /// Метод, обеспечивающий удаление из БД группы КП, данные по которой содержатся в сущности, объект-представитель
        /// которой задается в параметре
        /// </summary>
        /// <param name="p">Массив объектов, единственным элементом которого является объект-представитель сущности group</param>
        private void DeleteGroupCallBack(params object[] p)
        {
            // Удаляем группу КП из хранилища данных
            dssProvStore.Delete(p[0] as Group);
        }

        /// <summary>
        /// Метод, обеспечивающий удаление из хранилища данных сущности КП
        /// </summary>
        /// <param name="p">Массив объектов, единственным элементом которого является объект-представитель сущности nortaViovider</param>
        private void DeleteProviderCallBack(params object[] p)
        {
            // Удаляем КП из хранилища данных
            dssProvStore.Delete(p[0] as NortaViovider);
        }

        /// <summary>
        /// Метод, обеспечивающий установление для данных актуального состояния группы КП, идентификатор которой задается
        /// в параметре. Фактически, выполняется отмена транзакции, обеспечиваюшей перемещение записи о заданном
        /// посредством параметра КП в другую (с другим значением GroupID) группу КП.
        /// </summary>
        /// <param name="p">Массив объектов, состоящий из двух элементов: 1 элемент - объект-представитель сущности КП, 2 элемент -
        /// идентификатор группы, принадлежность к которой необходимо восстановить</param>
        private void RestoreOriginalGroup(params object[] p)
        {
            // Получаем объект-сущность перемещаемого КП
            var provEntity = p[0] as NortaViovider;
            // Получаем идентификатор группы, к которой ранее был приписан КП
            var groupId = (Guid)p[1];
            // Меняем данные в сущности КП
            provEntity.GroupID = groupId;
            // Сохраняем старые данные в сущности КП
            dssProvStore.Update(provEntity);
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Метод, обеспечивающий связывание с объектом DssNortaVioviderDataManager объекта,
        /// запись состояния которого в транзакциям должна осуществляться этим объектом
        /// </summary>
        /// <param name="transMgr">Объект записи транзакций</param>
        public void Attach(DSSTransactionManager transMgr)
        {
            // Passing null keeps the manager already attached; it does not detach it.
            if (transMgr == null)
            {
                return;
            }
            transactionMgr = transMgr;
        }

        /// <summary>
        /// Метод, обеспечивающий обновление данных о КП, хранящихся в памяти, в соответствии с данными, хранящимися в БД
        /// </summary>
        private void InitProviderDescriptions()
        {
            var tmpList = new List<NortaVioviderDescription>();
            foreach (var provEntity in dssProvStore.NortaVioviders.ToList())
            {
                var newProvEntity = new NortaVioviderDescription(provEntity, 
                    dssProvStore.GetTypeById(provEntity.NortaVioviderTypeID), 
                    groupDescriptionColl.FirstOrDefault(x => x.ID == provEntity.GroupID));
                tmpList.Add(newProvEntity);
            }
            // The list is replaced as a whole, so anyone holding the old NortaVioviderDescriptions
            // reference keeps the previous snapshot.
            providerDescriptionColl = tmpList.AsReadOnly();
        }

        /// <summary>
        /// Метод, обеспечивающий обновление данных о группах КП, хранящихся в памяти, в соответствии с данными,
        /// хранящимися в БД
        /// </summary>
        private void InitGroupDescriptions()
        {
            var tmpColl = new List<GroupDescription>();
            // The raw group list is stored as well, because NortaVioviderGroups projects its IDs
            // from it.
            providerGroupColl = dssProvStore.Groups.ToList();
            foreach (var groupEntity in providerGroupColl)
            {
                var groupDesc = new GroupDescription(groupEntity);
                tmpColl.Add(groupDesc);
            }
            groupDescriptionColl = tmpColl.AsReadOnly();
        }
        #endregion

        #region IDisposable

        /// <inheritdoc />
        /// <summary>
        /// Метод, обеспечивающий освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Метод, обеспечивающий освобождение ресурсов
        /// </summary>
        /// <param name="disposing">Логическое значение, определяющее освобождены ли управляемые ресурсы</param>
        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls are no-ops. The store is disposed here, so the manager must
            // not be used afterwards.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                dssProvStore.Dispose();
            }
            disposed = true;
        }
        #endregion
    }
}
