/*
 * Keeps an in-memory snapshot of the notification configuration held in an IDssNotifierStore
 * (events, plugin types, plugins, notifier types, notifiers and formatter templates) and offers
 * methods that register, remove and edit those records. Each method that writes checks its input
 * against the snapshot or the store, writes through the store, and then calls
 * InitNotifierAndPluginDescriptions. That method rebuilds every cached list from the store, so the
 * public properties show the change. Settings dictionaries are kept in the store as XML produced
 * by XmlSerializer. The manager disposes the store it was given when it is disposed itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using NortaVio.DSS.Common.Notification;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Properties;
using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Notification.Managers
{
    /// <summary>
    /// Implements IDisposable because Dispose passes disposal on to the injected store, so the
    /// manager takes over that store's lifetime.
    /// </summary>
    public sealed class DssNotifierDataManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set by the first Dispose call so that later calls return early and do not dispose the
        /// store a second time.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Holds the records; every cached list is rebuilt from it, so the snapshot is never more
        /// current than the last reload.
        /// </summary>
        private IDssNotifierStore dssNotifierStore;

        /// <summary>
        /// Optional log. When it is null, warnings about events or templates that fail to load
        /// during a reload are dropped without any report.
        /// </summary>
        private INotificationEventLog eventLog;

        #endregion // Fields

        #region Public properties

        /// <summary>
        /// These properties return the current snapshot. A reload assigns new list objects rather
        /// than changing the old ones, so a reference taken before a register or unregister call
        /// keeps showing the earlier state.
        /// </summary>
        public IReadOnlyList<NotifierTypeDescription> NotifierTypeDescriptions
        {
            get { return notifierTypeDescriptionColl; }
        }

        public IReadOnlyList<NotifierDescription> NotifierDescriptions
        {
            get { return notifierDescriptionColl;}
        }

        public IReadOnlyList<PluginTypeDescription> PluginsTypeDescriptions
        {
            get { return pluginTypeDescriptionColl; }
        }

        public IReadOnlyList<PluginDescription> PluginDescriptions
        {
            get { return pluginDescriptionColl; }
        }

        public IReadOnlyList<EventDescription> EventDescriptions
        {
            // Unlike the other lists, events are held in an EventCollection and exposed through
            // its AsReadOnly call on each read.
            get { return eventDescriptions.AsReadOnly(); }
        }

        public IReadOnlyList<FormatterTemplateDescription> TemplateDescriptions
        {
            get { return formatterTemplateDescriptionColl; }
        }

        #endregion // Public properties

        #region Private properties

        /// <summary>
        /// Starts as empty lists so the properties are never null, although the constructor
        /// replaces them with the first reload.
        /// </summary>
        private IReadOnlyList<NotifierDescription> notifierDescriptionColl = new List<NotifierDescription>();
        private IReadOnlyList<NotifierTypeDescription> notifierTypeDescriptionColl = new List<NotifierTypeDescription>();
        private IReadOnlyList<PluginDescription> pluginDescriptionColl = new List<PluginDescription>();
        private IReadOnlyList<PluginTypeDescription> pluginTypeDescriptionColl = new List<PluginTypeDescription>();
        private EventCollection eventDescriptions = new EventCollection();
        private IReadOnlyList<FormatterTemplateDescription> formatterTemplateDescriptionColl = new List<FormatterTemplateDescription>();

        #endregion // Private properties

        #region Public methods

        /// <summary>
        /// Requires a store. The event log may be omitted. The snapshot loads at once, so
        /// constructing the manager already reads the store, and failures while building plugin or
        /// notifier descriptions surface here.
        /// </summary>
        public DssNotifierDataManager(IDssNotifierStore dssNotifierStore,INotificationEventLog eventLog = null)
        {
            if(dssNotifierStore == null)
                throw new ArgumentNullException("dssNotifierStore");

            this.dssNotifierStore = dssNotifierStore;

            this.eventLog = eventLog;

            // The lookups and validation in the other methods read these cached lists, so they
            // must be filled before any method is called.
            InitNotifierAndPluginDescriptions();
        }

        /// <summary>
        /// Регистрация плагина
        /// </summary>
        /// <param name="settings">Настройки плагина</param>
        /// <param name="pluginTypeName">Тип плагина</param>
        /// <param name="pluginType">Тип транспорта данных плагина</param>
        /// <returns>ID зарегистрированного плагина (наследника INotificationTransport)</returns>
        public int RegisterPlugin(SerializableDictionary settings,string pluginTypeName,PluginTypeEnum pluginType)
        {
            if(settings == null)
                throw new ArgumentNullException("settings");

            if(String.IsNullOrEmpty(pluginTypeName))
                throw new ArgumentNullException("pluginTypeName");

            // Placeholder only. Both branches below assign the real type ID before it is used.
            int pluginTypeId = -1;

            // The name is run through TypeDescription, and its AssemblyQualifiedTypeName is both
            // what is compared with existing types and what is stored, so lookup and creation use
            // the same form.
            var typeDescription = new TypeDescription(pluginTypeName);

            // проверяем тип плагина на наличие в репозитории и на соответсвие типа, если уже зареган (не должно расходиться)
            PluginTypeDescription existingPluginTypeDesc = this.PluginsTypeDescriptions.FirstOrDefault(x => x.AssemblyQualifiedTypeName.Equals(typeDescription.AssemblyQualifiedTypeName, StringComparison.InvariantCultureIgnoreCase));

            // Stays null when an existing plugin type is reused. The catch block relies on this to
            // delete only a type record created by this call.
            PluginType newPluginType = null;
            if(existingPluginTypeDesc == null)
            {
                // The plugin kind is stored as its integer enum value.
                newPluginType = new PluginType() { Name = typeDescription.AssemblyQualifiedTypeName, Type = (int)pluginType };
                pluginTypeId = dssNotifierStore.Create(newPluginType);
            }
            else
            {
                // A type name may be bound to only one plugin kind. For example, re-registering a
                // type first registered as Email with PluginTypeEnum.SMS throws instead of
                // creating a second binding.
                if(existingPluginTypeDesc.Type != pluginType)
                    throw new DSSNotificationException(String.Format(Resources.ErrMsgPluginTypeAlreadyRegisteredWithDiffType,typeDescription.AssemblyQualifiedTypeName,existingPluginTypeDesc.Type.ToString(),pluginType.ToString()));
                else
                    pluginTypeId = existingPluginTypeDesc.ID;
            }


            // The new plugin points to the resolved type ID and carries its settings as XML.
            var newPlugin = new Plugin() { PluginTypeID = pluginTypeId, Settings = SerializeSettings(settings) };

            try
            {
                // The cache is refreshed only after a successful create, so the new plugin shows
                // in PluginDescriptions only from then on.
                int id = dssNotifierStore.Create(newPlugin);
                InitNotifierAndPluginDescriptions(); // обновляем список плагинов из репозитория
                return id;
            }
            catch
            {
                // удаляем созданную запись типа плагина при возникновении ошибок при регистрации плагина
                if(newPluginType != null)
                    dssNotifierStore.Delete(newPluginType);
                // Rethrows the original exception with its stack after undoing the type record, so
                // the caller sees why the plugin create failed.
                throw;
            }
        }

        /// <summary>
        /// Разрегистрация плагина. При этом будет возбуждено исключение, если негде не зарегистрирован поставщик с таким ID.
        /// </summary>
        /// <param name="pluginID">ID плагина</param>
        public void UnregisterPlugin(int pluginID)
        {
            // Throws DSSNotificationException when no cached plugin has this ID. The description
            // is also needed below for its type ID.
            PluginDescription pluginDesc = GetPluginDescriptionByID(pluginID);

            // Deletion is refused while any notifier uses the plugin, either as its transport or
            // as its formatter.
            if(NotifierDescriptions.Any(x => x.TransportPluginDescription.ID == pluginID || x.FormatterPluginDescription.ID == pluginID))
                throw new DSSNotificationException(String.Format(Resources.ErrMsgPluginInUseFailToDelete,pluginID));

            // Computed from the snapshot before deletion: the type is removed only if no other
            // plugin shares it. For example, if plugins 5 and 7 both use type 2, removing 5 keeps
            // type 2, and removing 7 later also deletes it.
            bool isRemovePluginType = !PluginDescriptions.Any(x => (x.TypeDescription.ID == pluginDesc.TypeDescription.ID && x.ID != pluginID));

            // The snapshot holds descriptions, not entities, so the entity to delete is fetched
            // again from the store.
            dssNotifierStore.Delete(dssNotifierStore.GetPluginByID(pluginID));

            // The plugin is deleted before its type, so the type no longer has a plugin pointing
            // to it when it is removed.
            if(isRemovePluginType)
                dssNotifierStore.Delete(dssNotifierStore.GetPluginTypeById(pluginDesc.TypeDescription.ID));

            InitNotifierAndPluginDescriptions(); // обновляем список плагинов из репозитория
        }

        /// <summary>
        /// Управление настройками плагина. При этом будет возбуждено исключение, если негде не зарегистрирован поставщик с таким ID.
        /// </summary>
        /// <param name="pluginID">ID плагина</param>
        /// <param name="newSettings">Настройки плагина</param>
        /// <param name="overrideSettings">true, если нужно полностью перезатереть настройки, false - если нужно добавить новые настройки к существующем</param>
        public void SetPluginSettings(int pluginID,SerializableDictionary newSettings,bool overrideSettings)
        {
            if (newSettings == null)
                throw new ArgumentNullException("newSettings");

            // Read straight from the store rather than the cache, so what happens for an unknown
            // ID depends on GetPluginByID.
            var pluginEntityToUpdate = dssNotifierStore.GetPluginByID(pluginID);

            // Override replaces the whole stored XML with the new dictionary.
            if(overrideSettings)
            {
                pluginEntityToUpdate.Settings = SerializeSettings(newSettings);
            }
            else
            {
                // Merge path: a temporary description is built from the entity and its type so
                // that its ApplySettings combines old and new keys. Its serialized form is then
                // written back. The flag passed is true, the same flag SetNotifierSettings passes
                // as mergeSettings.
                var pluginDescripton = new PluginDescription(pluginEntityToUpdate, dssNotifierStore.GetPluginTypeById(pluginEntityToUpdate.PluginTypeID));
                pluginDescripton.ApplySettings(newSettings, true);
                pluginEntityToUpdate.Settings = pluginDescripton.SerializedSettings;
            }

            dssNotifierStore.Update(pluginEntityToUpdate);

            InitNotifierAndPluginDescriptions(); // обновляем список плагинов из репозитория
        }

        /// <summary>
        /// Looks up the cached snapshot, not the store, and throws DSSNotificationException instead
        /// of returning null. RegisterNotifier and UnregisterPlugin rely on this to reject unknown
        /// IDs.
        /// </summary>
        public PluginDescription GetPluginDescriptionByID(int pluginId)
        {
            PluginDescription pluginDesc = pluginDescriptionColl.FirstOrDefault(x => x.ID == pluginId);

            if(pluginDesc == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgPluginDescriptionNotFoundByID,pluginId));

            return pluginDesc;
        }

        /// <summary>
        /// Same lookup rule as GetPluginDescriptionByID, applied to the cached notifier types.
        /// </summary>
        public NotifierTypeDescription GetNotifierTypeDescriptionByID(int notifierTypeId)
        {
            NotifierTypeDescription notifierTypeDesc = notifierTypeDescriptionColl.FirstOrDefault(x => x.ID == notifierTypeId);

            if(notifierTypeDesc == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierTypeDescriptionNotFoundByID,notifierTypeId));

            return notifierTypeDesc;
        }

        /// <summary>
        /// Регистрация типа поставщика (по классу)
        /// </summary>
        /// <param name="notifierClass">Имя класса (с неймспейсом)</param>
        /// <param name="notifierType">Тип поставщика</param>
        /// <param name="isNew">true, если ранее не был зарегистирован</param>
        /// <returns>ID зарегистрированного поставщика</returns>
        public int RegisterNotifierType(string notifierClass, DestinationTypeEnum notifierType, out bool isNew)
        {
            // проверяем тип поставщика на наличие в репозитории и на соответсвие типа, если уже зареган (не должно расходиться)
            NotifierTypeDescription existingNotifierTypeDesc = NotifierTypeDescriptions.FirstOrDefault(x => x.TypeName.Equals(notifierClass, StringComparison.InvariantCultureIgnoreCase));

            // Placeholder. Both branches set the returned ID.
            int id = -1;
            // Left false when an existing type is returned, so callers can tell reuse apart from
            // creation.
            isNew = false;

            // Matching compares the class name exactly as given, ignoring case, against TypeName.
            // Unlike RegisterPlugin, it does not first normalize the name through TypeDescription.
            if(existingNotifierTypeDesc == null)
            {
                var typeDescription = new TypeDescription(notifierClass);
                // The destination kind is stored as the enum's name string, whereas plugin types
                // store an integer.
                var newNotifierType = new NotifierType() { Name = notifierClass, Type = notifierType.ToString() };
                id = dssNotifierStore.Create(newNotifierType);
                isNew = true;
                // The cache is reloaded only when a record was created. Reusing an existing type
                // changes nothing in the store.
                InitNotifierAndPluginDescriptions();
            }
            else
            {
                // A class already registered under another destination kind throws rather than
                // being rebound.
                if(existingNotifierTypeDesc.Type != notifierType)
                    throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierTypeAlreadyRegisteredWithDiffType, existingNotifierTypeDesc.TypeName, existingNotifierTypeDesc.Type.ToString(), notifierType.ToString()));
                else
                    id = existingNotifierTypeDesc.ID;
            }
            return id;
        }

        /// <summary>
        /// Queries the store directly. An unknown ID is a no-op with no exception and no reload,
        /// unlike UnregisterNotifier, which throws.
        /// </summary>
        public void UnregisterNotifierType(int notifierTypeId)
        {
            var notifierTypeEntity = dssNotifierStore.NotifierTypes.FirstOrDefault(x => x.ID == notifierTypeId);
            if(notifierTypeEntity != null)
            {
                dssNotifierStore.Delete(notifierTypeEntity);
                InitNotifierAndPluginDescriptions();
            }
        }

        /// <summary>
        /// Each of the three IDs must exist in the snapshot, or the Get...ByID helpers throw. The
        /// formatter plugin must be of kind Formatter, and the transport plugin's kind must match
        /// the notifier type. For example, an Email notifier type needs a plugin of kind Email.
        /// </summary>
        public int RegisterNotifier(SerializableDictionary settings, int notifierTypeId, int transportPluginId, int formatterPluginId)
        {
            if(settings == null)
                throw new ArgumentNullException("settings");

            NotifierTypeDescription notifierTypeDesc = GetNotifierTypeDescriptionByID(notifierTypeId);

            PluginDescription transportPluginDesc = GetPluginDescriptionByID(transportPluginId);

            PluginDescription fmtPluginDesc = GetPluginDescriptionByID(formatterPluginId);

            if(fmtPluginDesc.TypeDescription.Type != PluginTypeEnum.Formatter)
                throw new ArgumentException(String.Format(Resources.ErrMsgInvalidPluginType, formatterPluginId, PluginTypeEnum.Formatter, fmtPluginDesc.TypeDescription.Type));

            // MapNotifiertTypeToPluginTransportType throws ArgumentException for any destination
            // kind it has no case for, so such notifier types cannot get notifiers.
            if(transportPluginDesc.TypeDescription.Type != MapNotifiertTypeToPluginTransportType(notifierTypeDesc.Type))
                throw new ArgumentException(String.Format(Resources.ErrMsgInvalidPluginType, transportPluginId,notifierTypeDesc.Type, transportPluginDesc.TypeDescription.Type));

            // The notifier keeps references by ID only. The linked descriptions are resolved again
            // on each reload.
            var newNotifier = new Notifier(){FormatterPluginID = formatterPluginId, TransportPluginID = transportPluginId, NotifierTypeID = notifierTypeId,Settings = SerializeSettings(settings) };
            var id = dssNotifierStore.Create(newNotifier);

            InitNotifierAndPluginDescriptions(); // обновляем список поставщиков из репозитория

            return id;
        }

        public void UnregisterNotifier(int notifierId)
        {
            // Looked up in the store, not the cache. A missing ID throws DSSNotificationException
            // and nothing is deleted.
            var notifierToDelete = dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);

            if(notifierToDelete == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierNotFoundById,notifierId));

            dssNotifierStore.Delete(notifierToDelete);

            InitNotifierAndPluginDescriptions(); // обновляем список поставщиков из репозитория
        }

        public void SetNotifierSettings(int notifierId,SerializableDictionary newSettings,bool mergeSettings)
        {
            // The entity comes from the store, but the merge logic lives on the cached description
            // below, so both must contain this ID.
            var notifierToUpdate = dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);

            if(notifierToUpdate == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));


            // Uses First, so a notifier present in the store but absent from the snapshot throws
            // InvalidOperationException here.
            NotifierDescription notifierDurToUpdate = NotifierDescriptions.First(x => x.ID == notifierId);

            // This changes the cached description itself. The reload after Update replaces it with
            // one read back from the store.
            notifierDurToUpdate.ApplySettings(newSettings, mergeSettings);

            notifierToUpdate.Settings = notifierDurToUpdate.SerializedSettings;

            dssNotifierStore.Update(notifierToUpdate);

            InitNotifierAndPluginDescriptions(); // обновляем список поставщиков из репозитория
        }

        /// <summary>
        /// A null ID means keep the current plugin in that role. Either one or both may be changed
        /// in one call.
        /// </summary>
        public void SetNotifierPlugin(int notifierId, Int32? newTrasportPluginId, Int32? newFormatterPluginId)
        {
            var notifierDeser = NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);

            if(notifierDeser == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));

            var notifierToUpdate = dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);

            if(notifierToUpdate == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));

            // With nothing to change, the method returns before any store update or reload,
            // although the notifier ID has still been checked.
            if(newFormatterPluginId == null && newTrasportPluginId == null)
                return; // nothing to do, ничего не нужно делать. 

            if(newFormatterPluginId != null)
            {
                // Searches the snapshot directly and reports an unknown ID as ArgumentException,
                // unlike GetPluginDescriptionByID, which throws DSSNotificationException.
                var fmtPlugin = PluginDescriptions.FirstOrDefault(x => x.ID == newFormatterPluginId.Value);
                if(fmtPlugin == null)
                    throw new ArgumentException(String.Format("Плагин с ID={0} не найден.",newFormatterPluginId.Value));

                if(fmtPlugin.TypeDescription.Type != PluginTypeEnum.Formatter)
                    throw new ArgumentException(String.Format(Resources.ErrMsgInvalidPluginType,newFormatterPluginId.Value, PluginTypeEnum.Formatter,fmtPlugin.TypeDescription.Type));

                notifierToUpdate.FormatterPluginID = newFormatterPluginId.Value;
            }

            if(newTrasportPluginId != null)
            {
                var transportPlugin = PluginDescriptions.FirstOrDefault(x => x.ID == newTrasportPluginId.Value);
                if(transportPlugin == null)
                    throw new ArgumentException(String.Format("Плагин с ID={0} не найден.", newTrasportPluginId.Value));

                // The new transport must have the plugin kind mapped from the notifier's own
                // destination type, the same rule RegisterNotifier applies.
                if(transportPlugin.TypeDescription.Type != MapNotifiertTypeToPluginTransportType(notifierDeser.Type.Type))
                    throw new ArgumentException(String.Format(Resources.ErrMsgInvalidPluginType, newTrasportPluginId.Value, MapNotifiertTypeToPluginTransportType(notifierDeser.Type.Type),transportPlugin.TypeDescription.Type));

                notifierToUpdate.TransportPluginID = newTrasportPluginId.Value;
            }

            // Both changed IDs are saved in a single Update after both checks have run.
            dssNotifierStore.Update(notifierToUpdate);

            InitNotifierAndPluginDescriptions(); // обновляем список поставщиков из репозитория
        }

        /// <summary>
        /// Only the three notification flags are copied onto the stored event. Any other values in
        /// the passed description are ignored.
        /// </summary>
        public void SetEventSettings(EventDescription eventDesc)
        {
            if (eventDesc == null)
                throw new ArgumentNullException("eventDesc");

            var ev = dssNotifierStore.Events.FirstOrDefault(x => x.ID == eventDesc.ID);

            if(ev == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgEventNotFoundByID, eventDesc.ID));

            // Maps the description's flag names onto the entity's columns: NotificationEnabled to
            // IsUserNotify, AdminNotifyEnabled to IsAdminNotify, AuditEnabled to IsAuditable.
            ev.IsUserNotify = eventDesc.NotificationEnabled;
            ev.IsAdminNotify = eventDesc.AdminNotifyEnabled;
            ev.IsAuditable = eventDesc.AuditEnabled;

            dssNotifierStore.Update(ev);

            InitNotifierAndPluginDescriptions();
        }

        public void AddTemplate(FormatterTemplateDescription templateDesc)
        {
            if (templateDesc == null)
                throw new ArgumentNullException("templateDesc");

            // Enums are stored as integers, and templateDesc.Event must be set because its ID is
            // read here.
            var newTemplate = new FormatterTemplate()
            {
                Destination = (int)templateDesc.Destination,
                EventID = templateDesc.Event.ID,
                Recipient = (int)templateDesc.Recipient,
                ScopeId = templateDesc.ScopeId,
                Template = templateDesc.Template,
            };

            newTemplate.Template = templateDesc.Template;

            // The ID returned by Create is discarded. Callers find the new template through
            // TemplateDescriptions after the reload.
            dssNotifierStore.Create(newTemplate);
            InitNotifierAndPluginDescriptions();
        }

        /// <summary>
        /// Updates only the template text of an existing record. Destination, recipient, event and
        /// scope stay as stored.
        /// </summary>
        public void SetTemplate(FormatterTemplateDescription templateDesc)
        {
            if(templateDesc == null)
                throw new ArgumentNullException("templateDesc");

            // Matched by the description's ID in the store. An unknown ID throws
            // DSSNotificationException.
            var fmtTemplate = dssNotifierStore.FormatterTemplates.FirstOrDefault(x => x.ID == templateDesc.ID);

            if(fmtTemplate == null)
                throw new DSSNotificationException(String.Format(Resources.ErrMsgEventNotFoundByID, templateDesc.ID));

            fmtTemplate.Template = templateDesc.Template;

            dssNotifierStore.Update(fmtTemplate);

            InitNotifierAndPluginDescriptions();
        }
        #endregion // Public methods

        #region Private methods

        /// <summary>
        /// Turns a settings dictionary into the XML string kept in a plugin or notifier Settings
        /// field, written into a StringBuilder rather than a file.
        /// </summary>
        private string SerializeSettings(SerializableDictionary settings)
        {
            var xs = new XmlSerializer(typeof (SerializableDictionary));
            var sb = new StringBuilder();
            using(XmlWriter writer = XmlWriter.Create(sb))
            {
                xs.Serialize(writer, settings);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Rebuilds the whole snapshot from the store in a fixed order. Events load first because
        /// templates link to them, and plugins load before notifiers because notifiers resolve
        /// their plugins from the new plugin list. Failed events and templates are skipped with a
        /// warning. A failure in the other sections propagates, leaving the sections before it
        /// already replaced.
        /// </summary>
        private void InitNotifierAndPluginDescriptions()
        {
            // Replaced at the start, so templates built at the end link to the events loaded in
            // this pass.
            eventDescriptions = new EventCollection();
            foreach(var eventEntity in dssNotifierStore.Events)
            {
                try
                {
                    var eventDesc = new EventDescription(eventEntity);
                    eventDescriptions.Add(eventDesc);
                }
                catch(Exception ex)
                {
                    // The event is left out of the snapshot. Its error message is logged under
                    // EventChangeSettings, or lost if there is no log.
                    if(this.eventLog != null)
                        eventLog.HandleWarning(NotificationActionsEnum.EventChangeSettings, ex.Message);
                }
            }

            var notifierTypeDescrColl = new List<PluginTypeDescription>();
            foreach(var pluginType in dssNotifierStore.PluginTypes.ToList())
            {
                var pluginTypeDesc = new PluginTypeDescription(pluginType);
                notifierTypeDescrColl.Add(pluginTypeDesc);
            }
            pluginTypeDescriptionColl = notifierTypeDescrColl.AsReadOnly();

            var pluginDescriptionList = new List<PluginDescription>();
            // ToList reads every plugin first, so the GetPluginTypeById store call made for each
            // item runs after that enumeration has finished.
            foreach(var notifierEntity in dssNotifierStore.Plugins.ToList())
            {
                // One store lookup per plugin to pair it with its type record.
                var pluginTypeEntity = dssNotifierStore.GetPluginTypeById(notifierEntity.PluginTypeID);
                var pluginDesc = new PluginDescription(notifierEntity, pluginTypeEntity);
                pluginDescriptionList.Add(pluginDesc);
            }
            pluginDescriptionColl = pluginDescriptionList.AsReadOnly();

            var notifierTypeDescriptionList = new List<NotifierTypeDescription>();
            foreach(var notifierTypeEntity in dssNotifierStore.NotifierTypes.ToList())
            {
                var notifierTypeDesc = new NotifierTypeDescription(notifierTypeEntity);
                notifierTypeDescriptionList.Add(notifierTypeDesc);
            }
            notifierTypeDescriptionColl = notifierTypeDescriptionList.AsReadOnly();

            var notifierList = new List<NotifierDescription>();
            foreach(var notifierEntity in dssNotifierStore.Notifiers.ToList())
            {
                // Transport and formatter descriptions come from the plugin list built just above.
                // An ID with no matching plugin passes null to the description.
                var notifierType = dssNotifierStore.GetNotifierTypeById(notifierEntity.NotifierTypeID);
                NotifierDescription notifierDescription = new NotifierDescription(notifierEntity, notifierType,
                    PluginDescriptions.FirstOrDefault(x => x.ID == notifierEntity.TransportPluginID),
                    PluginDescriptions.FirstOrDefault(x => x.ID == notifierEntity.FormatterPluginID)
                    );
                notifierList.Add(notifierDescription);
            }

            notifierDescriptionColl = notifierList.AsReadOnly();


            var descList = new List<FormatterTemplateDescription>();

            foreach(var templateEntity in dssNotifierStore.FormatterTemplates.ToList())
            {
                try
                {
                    // The linked event is taken from this pass's eventDescriptions and is null if
                    // that event was missing or skipped. Templates whose description cannot be
                    // built are logged under TemplateChangeSettings and left out.
                    var desc = new FormatterTemplateDescription(templateEntity, this.eventDescriptions.FirstOrDefault(x => x.ID == templateEntity.EventID));
                    descList.Add(desc);
                }
                catch(Exception ex)
                {
                    if(this.eventLog != null)
                        eventLog.HandleWarning(NotificationActionsEnum.TemplateChangeSettings, ex.Message);
                }
            }

            formatterTemplateDescriptionColl = descList.AsReadOnly();
        }

        /// <summary>
        /// Gives the plugin kind a transport must have to serve a notifier of the given destination
        /// kind. FCM and APN destinations both require an APN plugin. Any other value throws
        /// ArgumentException.
        /// </summary>
        private PluginTypeEnum MapNotifiertTypeToPluginTransportType(DestinationTypeEnum notifierType)
        {
            switch(notifierType)
            {
                case DestinationTypeEnum.SMS:
                    return PluginTypeEnum.SMS;
                case DestinationTypeEnum.Email:
                    return PluginTypeEnum.Email;
                case DestinationTypeEnum.Audit:
                    return PluginTypeEnum.Audit;
                case DestinationTypeEnum.FCM:
                    return PluginTypeEnum.APN;
                case DestinationTypeEnum.APN:
                    return PluginTypeEnum.APN;
                case DestinationTypeEnum.Ota:
                    return PluginTypeEnum.Ota;
                case DestinationTypeEnum.AuthenticationResultCallback:
                    return PluginTypeEnum.AuthenticationResult;
                case DestinationTypeEnum.SimAuth:
                    return PluginTypeEnum.SimAuth;
                default:
                    throw new ArgumentException(String.Format(Resources.ErrMsgNotSupportedPluginType,notifierType.ToString()));
            }
        }

        #endregion // Private methods


        #region IDisposable Support

        /// <summary>
        /// Disposing the manager disposes the injected store too, so the caller must not keep using
        /// that store afterward.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls return here, so the store is disposed at most once.
            if(this.disposed)
                return;

            // The store is disposed only on the explicit Dispose path, where disposing is true.
            if(disposing)
            {
                dssNotifierStore.Dispose();
            }

            this.disposed = true;
        }
        #endregion // IDisposable Support
    }
}
