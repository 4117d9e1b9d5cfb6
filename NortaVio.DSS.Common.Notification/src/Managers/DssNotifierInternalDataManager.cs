/*
 * Keeps an in-memory snapshot of the notification configuration held in an
 * IDssNotifierInternalStore: events, plugin types, plugins, notifier types, notifiers and
 * formatter templates. Each public operation checks a change against that snapshot, writes it
 * through the store, and then rebuilds the whole snapshot through
 * InitNotifierAndPluginDescriptions, so the properties show the store as of the last change made
 * through this instance. Settings arrive as SerializableDictionary values and are stored as XML
 * strings. A notifier's reservation flags sit inside its settings and are changed only by the two
 * dedicated reservation methods, which keep a notifier from being both a reserve and reserved.
 * Disposing the manager disposes the store it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NortaVio.DSS.Common.Notification.Data;
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Properties;

namespace NortaVio.DSS.Common.Notification.Managers
{
	public sealed class DssNotifierInternalDataManager : IDisposable
	{
		/// <summary>
		/// Set on the first Dispose call so that the store is disposed at most once.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// All reads during a rebuild and all writes go through this store; Dispose disposes it, so
		/// the manager owns it.
		/// </summary>
		private IDssNotifierInternalStore dssNotifierStore;

		/// <summary>
		/// The list is replaced on each rebuild and never modified, so a list handed out earlier
		/// keeps the older snapshot. Its elements can still be changed in place by ApplySettings
		/// calls.
		/// </summary>
		private IReadOnlyList<InternalNotifierDescription> notifierDescriptionColl =
			new List<InternalNotifierDescription>();

		private IReadOnlyList<NotifierTypeDescription> notifierTypeDescriptionColl = new List<NotifierTypeDescription>();

		private IReadOnlyList<PluginDescription> pluginDescriptionColl = new List<PluginDescription>();

		private IReadOnlyList<PluginTypeDescription> pluginTypeDescriptionColl = new List<PluginTypeDescription>();

		/// <summary>
		/// Filled first during a rebuild, because template descriptions are resolved against these
		/// events.
		/// </summary>
		private EventCollection eventDescriptions = new EventCollection();

		private IReadOnlyList<FormatterTemplateDescription> formatterTemplateDescriptionColl =
			new List<FormatterTemplateDescription>();

		/// <summary>
		/// Optional and may be null; every use goes through ?., so nothing is logged when it is
		/// absent.
		/// </summary>
		private INotificationEventLog eventLog;

		public IReadOnlyList<NotifierTypeDescription> NotifierTypeDescriptions
		{
			get
			{
				return notifierTypeDescriptionColl;
			}
		}

		public IReadOnlyList<InternalNotifierDescription> NotifierDescriptions
		{
			get
			{
				return notifierDescriptionColl;
			}
		}

		public IReadOnlyList<PluginTypeDescription> PluginsTypeDescriptions
		{
			get
			{
				return pluginTypeDescriptionColl;
			}
		}

		public IReadOnlyList<PluginDescription> PluginDescriptions
		{
			get
			{
				return pluginDescriptionColl;
			}
		}

		/// <summary>
		/// Unlike the other properties, this converts the event collection on each call instead of
		/// returning a stored read-only list.
		/// </summary>
		public IReadOnlyList<EventDescription> EventDescriptions
		{
			get
			{
				return eventDescriptions.AsReadOnly();
			}
		}

		public IReadOnlyList<FormatterTemplateDescription> TemplateDescriptions
		{
			get
			{
				return formatterTemplateDescriptionColl;
			}
		}

		/// <summary>
		/// Loads the full snapshot before returning, so the properties are filled once construction
		/// succeeds; a store failure during that load propagates out of the constructor.
		/// </summary>
		public DssNotifierInternalDataManager(IDssNotifierInternalStore dssNotifierStore,
			INotificationEventLog eventLog = null)
		{
			this.dssNotifierStore = dssNotifierStore ?? throw new ArgumentNullException("dssNotifierStore");
			this.eventLog = eventLog;
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Finds or creates the plugin type, then creates a plugin row with XML-serialized settings
		/// and returns the value from the store's Create. If the type already exists under a
		/// different PluginTypeEnum, it throws before writing anything. Example: registering a
		/// second Email plugin of an existing Email type reuses that type's ID; using the same
		/// class name as Formatter throws.
		/// </summary>
		public int RegisterPlugin(SerializableDictionary settings, string pluginTypeName, PluginTypeEnum pluginType)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			if (string.IsNullOrEmpty(pluginTypeName))
			{
				throw new ArgumentNullException("pluginTypeName");
			}

			int pluginTypeId = -1;
			// The lookup and the new type's Name both use
			// typeDescription.AssemblyQualifiedTypeName, not the raw pluginTypeName, and the match
			// ignores case.
			TypeDescription typeDescription = new TypeDescription(pluginTypeName);
			PluginTypeDescription pluginTypeDescription =
				PluginsTypeDescriptions.FirstOrDefault(
					x =>
						x.AssemblyQualifiedTypeName.Equals(typeDescription.AssemblyQualifiedTypeName,
							StringComparison.InvariantCultureIgnoreCase));
			// Stays null when the type already existed; when set, it marks a type created by this
			// call, which the catch below removes.
			PluginType pluginTypeEntity = null;
			if (pluginTypeDescription == null)
			{
				pluginTypeEntity = new PluginType
				{
					Name = typeDescription.AssemblyQualifiedTypeName,
					Type = (int)pluginType
				};
				pluginTypeId = dssNotifierStore.Create(pluginTypeEntity);
			}
			else
			{
				if (pluginTypeDescription.Type != pluginType)
				{
					throw new DSSNotificationException(string.Format(
						Resources.ErrMsgPluginTypeAlreadyRegisteredWithDiffType,
						typeDescription.AssemblyQualifiedTypeName, pluginTypeDescription.Type.ToString(),
						pluginType.ToString()));
				}

				pluginTypeId = pluginTypeDescription.ID;
			}

			Plugin pluginEntity = new Plugin
			{
				PluginTypeID = pluginTypeId,
				Settings = SerializeSettings(settings)
			};
			// If creating the plugin or the refresh throws, a plugin type created in this call is
			// deleted so it is not left without plugins. An existing type is left alone, and the
			// exception is rethrown unchanged.
			try
			{
				int hr = dssNotifierStore.Create(pluginEntity);
				InitNotifierAndPluginDescriptions();
				return hr;
			}
			catch
			{
				if (pluginTypeEntity != null)
				{
					dssNotifierStore.Delete(pluginTypeEntity);
				}

				throw;
			}
		}

		/// <summary>
		/// Throws for an id missing from the cache, or when any cached notifier uses it as
		/// transport or formatter. Otherwise it deletes the plugin row if the store still has it,
		/// and it also deletes the plugin type when no other cached plugin shares that type.
		/// Example: plugins 5 and 6 share type 2; removing 5 keeps type 2, and removing 6
		/// afterwards deletes it.
		/// </summary>
		public void UnregisterPlugin(int pluginID)
		{
			PluginDescription pluginDesc = GetPluginDescriptionByID(pluginID);
			if (NotifierDescriptions.Any(x =>
				    x.TransportPluginDescription.ID == pluginID || x.FormatterPluginDescription.ID == pluginID))
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgPluginInUseFailToDelete, pluginID));
			}

			// Evaluated on the cache before the delete; the cache still holds pluginID, hence the
			// explicit x.ID != pluginID exclusion.
			bool isLastOfType = !PluginDescriptions.Any(x =>
				x.TypeDescription.ID == pluginDesc.TypeDescription.ID && x.ID != pluginID);
			Plugin pluginByID = dssNotifierStore.GetPluginByID(pluginID);
			if (pluginByID != null)
			{
				dssNotifierStore.Delete(pluginByID);
			}

			if (isLastOfType)
			{
				dssNotifierStore.Delete(dssNotifierStore.GetPluginTypeById(pluginDesc.TypeDescription.ID));
			}

			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// With overrideSettings true, the stored settings become exactly newSettings. With false,
		/// a temporary PluginDescription built from the stored row and its type applies newSettings
		/// with true, and its SerializedSettings are stored. The row is read from the store, so an
		/// unknown id raises ArgumentException here rather than DSSNotificationException.
		/// </summary>
		public void SetPluginSettings(int pluginID, SerializableDictionary newSettings, bool overrideSettings)
		{
			if (newSettings == null)
			{
				throw new ArgumentNullException("newSettings");
			}

			Plugin pluginEntity = dssNotifierStore.GetPluginByID(pluginID);
			if (pluginEntity == null)
			{
				throw new ArgumentException(string.Format("Не найден плагин с идентификатором {0}.", pluginID));
			}

			if (overrideSettings)
			{
				pluginEntity.Settings = SerializeSettings(newSettings);
			}
			else
			{
				PluginDescription pluginDescription =
					new PluginDescription(pluginEntity, dssNotifierStore.GetPluginTypeById(pluginEntity.PluginTypeID));
				pluginDescription.ApplySettings(newSettings, true);
				pluginEntity.Settings = pluginDescription.SerializedSettings;
			}

			dssNotifierStore.Update(pluginEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Searches only the cached snapshot; an unknown id throws instead of returning null.
		/// </summary>
		public PluginDescription GetPluginDescriptionByID(int pluginId)
		{
			PluginDescription pluginDescription =
				pluginDescriptionColl.FirstOrDefault(x => x.ID == pluginId);
			if (pluginDescription == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgPluginDescriptionNotFoundByID,
					pluginId));
			}

			return pluginDescription;
		}

		public NotifierTypeDescription GetNotifierTypeDescriptionByID(int notifierTypeId)
		{
			NotifierTypeDescription notifierTypeDescription =
				notifierTypeDescriptionColl.FirstOrDefault(x => x.ID == notifierTypeId);
			if (notifierTypeDescription == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierTypeDescriptionNotFoundByID,
					notifierTypeId));
			}

			return notifierTypeDescription;
		}

		/// <summary>
		/// Matches an existing type by TypeName, ignoring case. If the DestinationTypeEnum is the
		/// same, it returns the existing ID with isNew false; if it differs, it throws. Otherwise
		/// it creates the type, sets isNew to true and returns the store's Create result. The
		/// snapshot is refreshed only when a type is created.
		/// </summary>
		public int RegisterNotifierType(string notifierClass, DestinationTypeEnum notifierType, out bool isNew)
		{
			NotifierTypeDescription notifierTypeDesc =
				NotifierTypeDescriptions.FirstOrDefault(x =>
					x.TypeName.Equals(notifierClass, StringComparison.InvariantCultureIgnoreCase));
			int notifierTypeId = -1;
			isNew = false;
			if (notifierTypeDesc == null)
			{
				new TypeDescription(notifierClass);
				// The type is stored as the enum member name; the rebuild parses it back with
				// Enum.TryParse and skips notifiers whose type name fails to parse.
				NotifierType notifierTypeEntity = new NotifierType
				{
					Name = notifierClass,
					Type = notifierType.ToString()
				};
				notifierTypeId = dssNotifierStore.Create(notifierTypeEntity);
				isNew = true;
				InitNotifierAndPluginDescriptions();
			}
			else
			{
				if (notifierTypeDesc.Type != notifierType)
				{
					throw new DSSNotificationException(string.Format(
						Resources.ErrMsgNotifierTypeAlreadyRegisteredWithDiffType, notifierTypeDesc.TypeName,
						notifierTypeDesc.Type.ToString(), notifierType.ToString()));
				}

				notifierTypeId = notifierTypeDesc.ID;
			}

			return notifierTypeId;
		}

		/// <summary>
		/// Looks the type up in the store directly; an unknown id returns without error and without
		/// a refresh.
		/// </summary>
		public void UnregisterNotifierType(int notifierTypeId)
		{
			NotifierType notifierTypeEntity =
				dssNotifierStore.NotifierTypes.FirstOrDefault(x => x.ID == notifierTypeId);
			if (notifierTypeEntity != null)
			{
				dssNotifierStore.Delete(notifierTypeEntity);
				InitNotifierAndPluginDescriptions();
			}
		}

		/// <summary>
		/// Each of the three ids must exist in the cache, or DSSNotificationException is thrown.
		/// The formatter plugin must be of type Formatter, and the transport plugin's type must
		/// equal the mapping of the notifier type. Example: an FCM notifier type needs a Push
		/// transport plugin, so an Email plugin is rejected with ArgumentException.
		/// </summary>
		public int RegisterNotifier(SerializableDictionary settings, int notifierTypeId, int transportPluginId,
			int formatterPluginId)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			NotifierTypeDescription notifierTypeDesc = GetNotifierTypeDescriptionByID(notifierTypeId);
			PluginDescription transportPluginDesc = GetPluginDescriptionByID(transportPluginId);
			PluginDescription formatterPluginDesc = GetPluginDescriptionByID(formatterPluginId);
			if (formatterPluginDesc.TypeDescription.Type != PluginTypeEnum.Formatter)
			{
				throw new ArgumentException(string.Format(Resources.ErrMsgInvalidPluginType, formatterPluginId,
					PluginTypeEnum.Formatter, formatterPluginDesc.TypeDescription.Type));
			}

			// The mapping itself throws for destination types with no transport kind, such as
			// Audit, so notifiers of those types cannot be registered here.
			if (transportPluginDesc.TypeDescription.Type != MapNotifiertTypeToPluginTransportType(notifierTypeDesc.Type))
			{
				throw new ArgumentException(string.Format(Resources.ErrMsgInvalidPluginType, transportPluginId,
					notifierTypeDesc.Type, transportPluginDesc.TypeDescription.Type));
			}

			Notifier notifierEntity = new Notifier
			{
				FormatterPluginID = formatterPluginId,
				TransportPluginID = transportPluginId,
				NotifierTypeID = notifierTypeId,
				Settings = SerializeSettings(settings)
			};
			int hr = dssNotifierStore.Create(notifierEntity);
			InitNotifierAndPluginDescriptions();
			return hr;
		}

		/// <summary>
		/// Existence is checked in the store, then the cached description is read. A notifier
		/// marked IsForReserve cannot be removed while another notifier names it as
		/// ReserveNotifierID.
		/// </summary>
		public void UnregisterNotifier(int notifierId)
		{
			Notifier notifierEntity =
				dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);
			if (notifierEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			InternalNotifierDescription notifierDesc =
				NotifierDescriptions.First(x => x.ID == notifierId);
			if (notifierDesc.IsForReserve &&
			    NotifierDescriptions.Any(x => x.ReserveNotifierID == notifierDesc.ID))
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgUnregisterNotifierFaield, notifierId,
					"Модуль оповещения настроен как резервный и связан с существующим модулем оповещения."));
			}

			dssNotifierStore.Delete(notifierEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Applies newSettings to the cached description, with mergeSettings passed through to
		/// ApplySettings, then writes the resulting serialized settings to the store row. The
		/// cached description is changed before the store update runs.
		/// </summary>
		public void SetNotifierSettings(int notifierId, SerializableDictionary newSettings, bool mergeSettings)
		{
			Notifier notifierEntity =
				dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);
			if (notifierEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			// These three keys belong to SetNotifierReservation and SetNotifierForReservation,
			// which check the rules between notifiers that a plain settings update would skip.
			if (newSettings.ContainsKey("IsForReserve") || newSettings.ContainsKey("IsReserved") ||
			    newSettings.ContainsKey("ReserveNotifierID"))
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
					notifierId,
					"Запрещено изменять настройки резервирования через параметр Settings. Используйте выделенный набор параметров командлета Set-DSS***Notifier: IsForReserve, IsReserved, ReserveNotifierID"));
			}

			InternalNotifierDescription notifierDesc =
				NotifierDescriptions.First(x => x.ID == notifierId);
			notifierDesc.ApplySettings(newSettings, mergeSettings);
			notifierEntity.Settings = notifierDesc.SerializedSettings;
			dssNotifierStore.Update(notifierEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// For a notifier that is not itself a reserve, this sets IsReserved and/or
		/// ReserveNotifierID; a null argument keeps the stored value. The combined result is then
		/// checked. Example: stored IsReserved=False, called with isReserved true and no id, gives
		/// IsReserved "True" with no ReserveNotifierID and throws. Adding reserveNotifierId 7,
		/// where 7 has IsForReserve, passes and is stored.
		/// </summary>
		public void SetNotifierReservation(int notifierId, bool? isReserved, int? reserveNotifierId)
		{
			Notifier notifierEntity =
				dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);
			if (notifierEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			InternalNotifierDescription notifierDesc =
				NotifierDescriptions.First(x => x.ID == notifierId);
			if (notifierDesc.IsForReserve)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
					notifierId,
					"Модуль оповещения настроен как резервный. Для данного модуля нельзя включить резервирование. Отключите настройку модуля оповещения IsForReserve."));
			}

			// An explicitly given reserve id is checked even when reservation ends up off.
			if (reserveNotifierId.HasValue)
			{
				InternalNotifierDescription reserveNotifierDesc =
					NotifierDescriptions.FirstOrDefault(
						x => x.ID == reserveNotifierId.Value);
				if (reserveNotifierDesc == null)
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId, string.Format("Резервный модуль оповещения с идентификатором {0} не найден.",
							reserveNotifierId.Value)));
				}

				if (!reserveNotifierDesc.IsForReserve)
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId,
						(string.Format("Модуль оповещения с идентификатором {0} ", reserveNotifierId.Value) +
						 "не может " +
						 "быть назначен резервным модулем оповещения, так как он . не помечен как резервный. " +
						 "Включите настройку модуля оповещения IsForReserve " +
						 string.Format("для модуля оповещения {0}.", reserveNotifierId.Value)).ToString()));
				}
			}

			// Works on a copy, so the cached description is untouched until ApplySettings.
			// bool.ToString writes "True" or "False", which bool.TryParse below reads back.
			SerializableDictionary settings =
				new SerializableDictionary(notifierDesc.Settings.ToDictionary((KeyValuePair<string, string> x) => x.Key,
					(KeyValuePair<string, string> x) => x.Value));
			if (isReserved.HasValue)
			{
				if (settings.ContainsKey("IsReserved"))
				{
					settings["IsReserved"] = isReserved.Value.ToString();
				}
				else
				{
					settings.Add("IsReserved", isReserved.Value.ToString());
				}
			}

			if (reserveNotifierId.HasValue)
			{
				if (settings.ContainsKey("ReserveNotifierID"))
				{
					settings["ReserveNotifierID"] = reserveNotifierId.Value.ToString();
				}
				else
				{
					settings.Add("ReserveNotifierID", reserveNotifierId.Value.ToString());
				}
			}

			// The check runs on the combined settings, so a previously stored ReserveNotifierID is
			// checked again. When reservation is off, the check is skipped.
			if (settings.TryGetValue("IsReserved", out string isReservedStr) &&
			    bool.TryParse(isReservedStr, out var isReservedBool) && isReservedBool)
			{
				int reserveNotifierIDParsed;
				if (!settings.TryGetValue("ReserveNotifierID", out var reserveNotifierIDStr))
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId,
						("Для модуля оповещения включено резервирование, но не задан резервный модуль оповещения. Задайте идентификатор резервного модуля оповещения " +
						 string.Format("{0} для модуля оповещения {1}.", "ReserveNotifierID", notifierId)).ToString()));
				}

				if (!int.TryParse(reserveNotifierIDStr, out reserveNotifierIDParsed))
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId,
						("Не удалось разобрать значение идентификатора резервного модуля оповещения: " +
						 reserveNotifierIDStr + ".").ToString()));
				}

				InternalNotifierDescription reserveNotifierDesc =
					NotifierDescriptions.FirstOrDefault(
						x => x.ID == reserveNotifierIDParsed);
				if (reserveNotifierDesc == null)
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId, string.Format("Резервный модуль оповещения с идентификатором {0} не найден.",
							reserveNotifierIDParsed)));
				}

				if (!reserveNotifierDesc.IsForReserve)
				{
					throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
						notifierId,
						(string.Format("Модуль оповещения с идентификатором {0} ", reserveNotifierIDParsed) +
						 "не настроен как резервный. " +
						 "Включите настройку модуля оповещения IsForReserve " +
						 string.Format("для модуля оповещения {0}.", reserveNotifierIDParsed)).ToString()));
				}
			}

			// Passes true, the same flag that SetNotifierSettings forwards as mergeSettings.
			notifierDesc.ApplySettings(settings, true);
			notifierEntity.Settings = notifierDesc.SerializedSettings;
			dssNotifierStore.Update(notifierEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Marks or unmarks a notifier as a reserve, but refuses while it has IsReserved set. A
		/// null argument leaves IsForReserve as stored, but the settings are still reapplied and
		/// written.
		/// </summary>
		public void SetNotifierForReservation(int notifierId, bool? isForReserved)
		{
			Notifier notifierEntity =
				dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);
			if (notifierEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			InternalNotifierDescription notifierDesc =
				NotifierDescriptions.First(x => x.ID == notifierId);
			if (notifierDesc.IsReserved)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgSetReservationSettingsFailed,
					notifierId,
					"Модуль оповещения настроен как резервируемый. Данный модуль нельзя сделать резервным. Отключите настройку модуля оповещения IsReserved."));
			}

			SerializableDictionary settings =
				new SerializableDictionary(notifierDesc.Settings.ToDictionary((KeyValuePair<string, string> x) => x.Key,
					(KeyValuePair<string, string> x) => x.Value));
			if (isForReserved.HasValue)
			{
				if (settings.ContainsKey("IsForReserve"))
				{
					settings["IsForReserve"] = isForReserved.Value.ToString();
				}
				else
				{
					settings.Add("IsForReserve", isForReserved.Value.ToString());
				}
			}

			// A reserve cannot itself be reserved, so its own reservation keys are dropped from
			// the copy before it is applied.
			if (isForReserved.HasValue && isForReserved.Value)
			{
				if (settings.ContainsKey("IsReserved"))
				{
					settings.Remove("IsReserved");
				}

				if (settings.ContainsKey("ReserveNotifierID"))
				{
					settings.Remove("ReserveNotifierID");
				}
			}

			notifierDesc.ApplySettings(settings, true);
			notifierEntity.Settings = notifierDesc.SerializedSettings;
			dssNotifierStore.Update(notifierEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Replaces the transport and/or formatter plugin of a notifier, which must exist in both
		/// the cache and the store. If both ids are null, it returns without writing. The formatter
		/// is checked before the transport, and the row is updated only at the end, so a rejected
		/// transport leaves the store unchanged.
		/// </summary>
		public void SetNotifierPlugin(int notifierId, int? newTrasportPluginId, int? newFormatterPluginId)
		{
			InternalNotifierDescription notifierDesc =
				NotifierDescriptions.FirstOrDefault(x => x.ID == notifierId);
			if (notifierDesc == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			Notifier notifierEntity =
				dssNotifierStore.Notifiers.FirstOrDefault(x => x.ID == notifierId);
			if (notifierEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgNotifierNotFoundById, notifierId));
			}

			if (!newFormatterPluginId.HasValue && !newTrasportPluginId.HasValue)
			{
				return;
			}

			if (newFormatterPluginId.HasValue)
			{
				PluginDescription formatterPluginDesc =
					PluginDescriptions.FirstOrDefault(x => x.ID == newFormatterPluginId.Value);
				if (formatterPluginDesc == null)
				{
					throw new ArgumentException(
						string.Format("Плагин с ID={0} не найден.", newFormatterPluginId.Value));
				}

				if (formatterPluginDesc.TypeDescription.Type != PluginTypeEnum.Formatter)
				{
					throw new ArgumentException(string.Format(Resources.ErrMsgInvalidPluginType,
						newFormatterPluginId.Value, PluginTypeEnum.Formatter, formatterPluginDesc.TypeDescription.Type));
				}

				notifierEntity.FormatterPluginID = newFormatterPluginId.Value;
			}

			if (newTrasportPluginId.HasValue)
			{
				PluginDescription transportPluginDesc =
					PluginDescriptions.FirstOrDefault(x => x.ID == newTrasportPluginId.Value);
				if (transportPluginDesc == null)
				{
					throw new ArgumentException(
						string.Format("Плагин с ID={0} не найден.", newTrasportPluginId.Value));
				}

				// Uses the destination type of the cached notifier type, with the same mapping
				// rule as RegisterNotifier.
				if (transportPluginDesc.TypeDescription.Type != MapNotifiertTypeToPluginTransportType(notifierDesc.Type.Type))
				{
					throw new ArgumentException(string.Format(Resources.ErrMsgInvalidPluginType,
						newTrasportPluginId.Value, MapNotifiertTypeToPluginTransportType(notifierDesc.Type.Type),
						transportPluginDesc.TypeDescription.Type));
				}

				notifierEntity.TransportPluginID = newTrasportPluginId.Value;
			}

			dssNotifierStore.Update(notifierEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Only eventDesc.ID is read: it must match a stored event, and that entity is passed to
		/// Update as found before the rebuild.
		/// </summary>
		public void SetEventSettings(EventDescription eventDesc)
		{
			if (eventDesc == null)
			{
				throw new ArgumentNullException("eventDesc");
			}

			NotificationEvent eventEntity =
				dssNotifierStore.Events.FirstOrDefault(x =>
					x.Id == eventDesc.ID);
			if (eventEntity == null)
			{
				throw new DSSNotificationException(
					string.Format(Resources.ErrMsgEventNotFoundByID, eventDesc.ID));
			}

			dssNotifierStore.Update(eventEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Builds a template row from the description, casting the Destination and Recipient enums
		/// to int and taking the event by ID. After the rebuild, a template whose EventId has no
		/// loaded event is logged as a warning and left out of TemplateDescriptions.
		/// </summary>
		public void AddTemplate(FormatterTemplateDescription templateDesc)
		{
			if (templateDesc == null)
			{
				throw new ArgumentNullException("templateDesc");
			}

			NotificationTemplate templateEntity = new NotificationTemplate
			{
				Destination = (int)templateDesc.Destination,
				EventId = templateDesc.Event.ID,
				Recipient = (int)templateDesc.Recipient,
				ScopeId = templateDesc.ScopeId,
				Template = templateDesc.Template
			};
			templateEntity.Template = templateDesc.Template;
			dssNotifierStore.Create(templateEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Only the Template text changes; destination, recipient, scope and event stay as stored.
		/// An unknown id throws using the event-not-found message resource.
		/// </summary>
		public void SetTemplate(FormatterTemplateDescription templateDesc)
		{
			if (templateDesc == null)
			{
				throw new ArgumentNullException("templateDesc");
			}

			NotificationTemplate templateEntity =
				dssNotifierStore.FormatterTemplates.FirstOrDefault(x =>
					x.Id == templateDesc.ID);
			if (templateEntity == null)
			{
				throw new DSSNotificationException(string.Format(Resources.ErrMsgEventNotFoundByID,
					templateDesc.ID));
			}

			templateEntity.Template = templateDesc.Template;
			dssNotifierStore.Update(templateEntity);
			InitNotifierAndPluginDescriptions();
		}

		/// <summary>
		/// Serializes with XmlSerializer into a StringBuilder. XmlWriter.Create over a
		/// StringBuilder writes an XML declaration naming utf-16 as the encoding.
		/// </summary>
		private string SerializeSettings(SerializableDictionary settings)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableDictionary));
			StringBuilder builder = new StringBuilder();
			using (XmlWriter xmlWriter = XmlWriter.Create(builder))
			{
				xmlSerializer.Serialize(xmlWriter, settings);
				return builder.ToString();
			}
		}

		/// <summary>
		/// The order matters: events first, then plugin types, then plugins, which need
		/// GetPluginTypeById. Notifier types follow, then notifiers, which use the newly assigned
		/// plugin list, and finally templates, which use the new events. Each field is assigned
		/// once its list is complete. Faulty events and templates are logged and skipped, while
		/// other failures propagate and leave the fields already assigned updated.
		/// </summary>
		private void InitNotifierAndPluginDescriptions()
		{
			// The event collection is replaced at once and filled in place; the other lists are
			// built separately and assigned afterwards.
			eventDescriptions = new EventCollection();
			foreach (NotificationEvent eventEntity in dssNotifierStore.Events)
			{
				try
				{
					EventDescription eventDesc = new EventDescription(eventEntity);
					eventDescriptions.Add(eventDesc);
				}
				catch (Exception ex)
				{
					eventLog?.HandleWarning(NotificationActionsEnum.EventChangeSettings, ex.Message);
				}
			}

			List<PluginTypeDescription> pluginTypeDescrs = new List<PluginTypeDescription>();
			foreach (PluginType pluginTypeEntity in dssNotifierStore.PluginTypes.ToList())
			{
				PluginTypeDescription pluginTypeDesc = new PluginTypeDescription(pluginTypeEntity);
				pluginTypeDescrs.Add(pluginTypeDesc);
			}

			pluginTypeDescriptionColl = pluginTypeDescrs.AsReadOnly();
			List<PluginDescription> pluginDescrs = new List<PluginDescription>();
			foreach (Plugin pluginEntity in dssNotifierStore.Plugins.ToList())
			{
				PluginDescription pluginDesc =
					new PluginDescription(pluginEntity, dssNotifierStore.GetPluginTypeById(pluginEntity.PluginTypeID));
				pluginDescrs.Add(pluginDesc);
			}

			pluginDescriptionColl = pluginDescrs.AsReadOnly();
			List<NotifierTypeDescription> notifierTypeDescrs = new List<NotifierTypeDescription>();
			foreach (NotifierType notifierTypeEntity in dssNotifierStore.NotifierTypes.ToList())
			{
				NotifierTypeDescription notifierTypeDesc = new NotifierTypeDescription(notifierTypeEntity);
				notifierTypeDescrs.Add(notifierTypeDesc);
			}

			notifierTypeDescriptionColl = notifierTypeDescrs.AsReadOnly();
			List<InternalNotifierDescription> internalNotifierDescrs = new List<InternalNotifierDescription>();
			// A notifier whose stored type name is not a DestinationTypeEnum member is logged as
			// an error and skipped.
			foreach (Notifier notifierEntity in dssNotifierStore.Notifiers.ToList())
			{
				NotifierType notifierTypeEntity = dssNotifierStore.GetNotifierTypeById(notifierEntity.NotifierTypeID);
				if (!Enum.TryParse<DestinationTypeEnum>(notifierTypeEntity.Type, out DestinationTypeEnum destinationType))
				{
					eventLog?.HandleError(NotificationActionsEnum.LoadNotifier,
						string.Format("Notifier {0} skipped by Internal Notification Manager. Unknown type: {1}",
							notifierEntity.ID, notifierTypeEntity.Type));
					continue;
				}

				// Audit, NotificationService, AuthenticationResultCallback and MyDssCallback
				// notifiers get no description. They are therefore absent from
				// NotifierDescriptions, and the cache-based lookups in this class do not find
				// them.
				switch (destinationType)
				{
					default:
						switch (destinationType)
						{
							case DestinationTypeEnum.AuthenticationResultCallback:
								break;
							case DestinationTypeEnum.MyDssCallback:
								break;
							default:
								// Looked up in the rebuilt plugin cache; a missing plugin passes
								// null to the description constructor.
								PluginDescription transportPluginDesc =
									pluginDescriptionColl.FirstOrDefault(x =>
										x.ID == notifierEntity.TransportPluginID);
								PluginDescription formatterPluginDesc =
									pluginDescriptionColl.FirstOrDefault(x =>
										x.ID == notifierEntity.FormatterPluginID);
								InternalNotifierDescription notifier = new InternalNotifierDescription(notifierEntity,
									notifierTypeEntity, transportPluginDesc, formatterPluginDesc);
								internalNotifierDescrs.Add(notifier);
								break;
						}

						break;
					case DestinationTypeEnum.Audit:
					case DestinationTypeEnum.NotificationService:
						break;
				}
			}

			// The info entry lists one line per loaded notifier, as "<destination type> ID <id>".
			StringBuilder allNotifierDescriptionStr = new StringBuilder();
			allNotifierDescriptionStr.AppendLine("Internal Notification Manager: notifier descriptions loaded");
			foreach (InternalNotifierDescription notifierDesc in internalNotifierDescrs)
			{
				allNotifierDescriptionStr.AppendLine(string.Format("{0} ID {1}", notifierDesc.Type.Type.ToString(),
					notifierDesc.ID));
			}

			eventLog?.HandleInfo(NotificationActionsEnum.LoadNotifier, allNotifierDescriptionStr.ToString());
			notifierDescriptionColl = internalNotifierDescrs.AsReadOnly();
			List<FormatterTemplateDescription> templateDescrs = new List<FormatterTemplateDescription>();
			// A template whose EventId has no loaded event raises ArgumentException, which the
			// catch logs as a warning before it moves on.
			foreach (NotificationTemplate templateEntity in dssNotifierStore.FormatterTemplates.ToList())
			{
				try
				{
					EventDescription eventDesc =
						eventDescriptions.FirstOrDefault(x => x.ID == templateEntity.EventId);
					if (eventDesc == null)
					{
						throw new ArgumentException(string.Format(Resources.ErrMsgInvalidTemplateId,
							templateEntity.Id, templateEntity.EventId));
					}

					FormatterTemplateDescription templateDesc =
						new FormatterTemplateDescription(templateEntity, eventDesc);
					templateDescrs.Add(templateDesc);
				}
				catch (Exception ex)
				{
					eventLog?.HandleWarning(NotificationActionsEnum.TemplateChangeSettings, ex.Message);
				}
			}

			formatterTemplateDescriptionColl = templateDescrs.AsReadOnly();
		}

		/// <summary>
		/// FCM, HMS, APN and Push all share the Push transport kind; any destination type not
		/// listed throws ArgumentException.
		/// </summary>
		private PluginTypeEnum MapNotifiertTypeToPluginTransportType(DestinationTypeEnum notifierType)
		{
			switch (notifierType)
			{
				case DestinationTypeEnum.SMS:
					return PluginTypeEnum.SMS;
				case DestinationTypeEnum.Email:
					return PluginTypeEnum.Email;
				case DestinationTypeEnum.FCM:
				case DestinationTypeEnum.HMS:
				case DestinationTypeEnum.APN:
				case DestinationTypeEnum.Push:
					return PluginTypeEnum.Push;
				case DestinationTypeEnum.Ota:
					return PluginTypeEnum.Ota;
				case DestinationTypeEnum.SimAuth:
					return PluginTypeEnum.SimAuth;
				case DestinationTypeEnum.ExternalPush:
					return PluginTypeEnum.ExternalPush;
				default:
					throw new ArgumentException(string.Format(Resources.ErrMsgNotSupportedPluginType,
						notifierType.ToString()));
			}
		}

		/// <summary>
		/// Disposes the store on the first call; later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposing flag is false only when called from a finalizer, which the class does not
		/// declare, so in practice the store is always disposed here.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					dssNotifierStore.Dispose();
				}

				disposed = true;
			}
		}
	}
}
