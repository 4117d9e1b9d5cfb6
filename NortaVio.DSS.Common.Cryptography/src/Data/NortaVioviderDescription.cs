/*
 * Read-only descriptions built from stored provider, provider-type and group records, plus a
 * serializable container for an exported key. A provider description loads the provider's
 * configuration, adds the group settings it lacks and stamps both identifiers, so a group
 * description must be built first to contribute settings. Configuration loading failures become
 * InvalidOperationException carrying the manager's aggregated message.
 */
namespace NortaVio.DSS.Common.Cryptography.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using NortaVio.DSS.Common.Cryptography.Entities;
    using NortaVio.DSS.Common.Cryptography.Enums;
    using NortaVio.DSS.Common.Cryptography.Managers;

    /// <summary>
    /// Описание криптопровайдера, по которому фабрика создаёт его объект. Settings содержат
    /// настройки провайдера, общие настройки его группы (настройка провайдера важнее) и
    /// идентификаторы Identifier и GroupIdentifier.
    /// </summary>
    public class NortaVioviderDescription
    {
        public NortaVioviderDescription(NortaViovider entity, NortaVioviderType typeEntity, GroupDescription group)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));

            var configMgr = new DssNortaVioviderConfigurationManager(entity, true);
            if (!configMgr.LoadConfiguration())
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);

            // Copied into a new dictionary so the merging below does not change the manager's own
            // Settings.
            var settings = new Dictionary<NortaVioviderParam, string>(configMgr.Settings);
            // A null group is allowed and contributes nothing.
            if (group != null)
            {
                // Group values only fill gaps: provider UserKeysLifeTime=A with group
                // UserKeysLifeTime=B and MasterKeyLifeTimeEnd=C yields UserKeysLifeTime=A and
                // MasterKeyLifeTimeEnd=C.
                foreach (var setting in group.Settings)
                {
                    if (!settings.ContainsKey(setting.Key))
                        settings.Add(setting.Key, setting.Value);
                }
            }
            // Written last with the indexer, so the record's ID and GroupID replace any identifier
            // values coming from either configuration.
            settings[NortaVioviderParam.Identifier] = entity.ID.ToString();
            settings[NortaVioviderParam.GroupIdentifier] = entity.GroupID.ToString();

            ID = entity.ID;
            Name = entity.Name;
            Type = entity.Type;
            GroupID = entity.GroupID;
            IsEnabled = entity.IsEnabled;
            Settings = settings;
            // A missing type record is allowed and leaves TypeDescription null.
            TypeDescription = typeEntity == null ? null : new NortaVioviderTypeDescription(typeEntity);
        }

        public Guid ID { get; }
        public string Name { get; }
        public int Type { get; }
        public Guid GroupID { get; }
        public bool IsEnabled { get; }
        public IReadOnlyDictionary<NortaVioviderParam, string> Settings { get; }
        public NortaVioviderTypeDescription TypeDescription { get; }
    }

    /// <summary>
    /// Описание типа (класса) объекта криптопровайдера.
    /// </summary>
    public class NortaVioviderTypeDescription
    {
        /// <summary>
        /// Copies the type record's fields; a null record throws ArgumentNullException.
        /// </summary>
        public NortaVioviderTypeDescription(NortaVioviderType entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            ID = entity.ID;
            AssemblyName = entity.AssemblyName;
            TypeName = entity.TypeName;
            Description = entity.Description;
        }

        public int ID { get; }
        public string AssemblyName { get; }
        public string TypeName { get; }
        public string Description { get; }

        /// <summary>Имя типа для Type.GetType: "Тип, Сборка".</summary>
        public string AssemblyQualifiedTypeName => TypeName + ", " + AssemblyName;
    }

    /// <summary>
    /// Описание группы криптопровайдеров с её общими настройками.
    /// </summary>
    public class GroupDescription
    {
        public GroupDescription(Group entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            var configMgr = new DssGroupConfigurationManager(entity, true);
            if (!configMgr.LoadConfiguration())
                throw new InvalidOperationException(configMgr.AggregatedErrorMessage);
            ID = entity.ID;
            // Wraps the manager's dictionary as it is, with nothing merged into it.
            Settings = new ReadOnlyDictionary<NortaVioviderParam, string>(configMgr.Settings);
        }

        public Guid ID { get; }
        public IReadOnlyDictionary<NortaVioviderParam, string> Settings { get; }
    }

    /// <summary>
    /// Экспортированный мастер-ключ провайдера с его типом и настройками.
    /// </summary>
    [DataContract]
    public class NortaVioviderExportData
    {
        /// <summary>
        /// Holds the exported master-key material; Type and Settings travel with it through
        /// data-contract serialization.
        /// </summary>
        [DataMember]
        public byte[] Blob { get; set; }

        [DataMember]
        public uint Type { get; set; }

        [DataMember]
        public Dictionary<NortaVioviderParam, string> Settings { get; set; }
    }
}
