using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Interfaces;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.Common.Utils.License;
using NortaVio.DSS.Common.Utils.License.IdentityService;
using NortaVio.DSS.Identity.IdentityPolicies;
using NortaVio.DSS.Identity.Models;
using NortaVio.DSS.Identity.Properties;
using Microsoft.AspNet.Identity;
using IdentityLicenseInfo = NortaVio.DSS.Common.Utils.License.IdentityService.IdentityLicenseInfo;
using LicenseIdentityMethodTypes = NortaVio.DSS.Common.Utils.License.IdentityService.LicenseIdentityMethodTypes;

namespace NortaVio.DSS.Identity.Managers
{
	public class LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken, TIdentityPolicy>  : IDisposable
		where TUser : class, IDssUser
		where TAuthnMethod : class, IAuthenticationMethod
		where TLicense : class, ILicense
		where TAuthnToken : class, IAuthnToken
		where TIdentityPolicy : IdentityPolicy, new()
	{
		private bool disposed;
		
		private static readonly ConcurrentDictionary<string, IList<IdentityLicenseInfo>> _LicenseDescriptionsBySts = new ConcurrentDictionary<string, IList<IdentityLicenseInfo>>();
		
		
		/// <summary>
		///     Описания лицензий.
		/// </summary>
		public IList<IdentityLicenseInfo> LicensesDescriptions
		{
			get
			{
				IList<IdentityLicenseInfo> retVal;
				// The cache is static and keyed by StsUniqueId, so every manager instance for the
				// same STS shares one parsed list; the check is repeated inside the lock so that
				// only one thread builds it.
				if(!_LicenseDescriptionsBySts.TryGetValue(StsUniqueId, out retVal))
				{
					lock(ldLock)
					{
						if(!_LicenseDescriptionsBySts.TryGetValue(StsUniqueId, out retVal))
						{
							// Licenses that fail TryParseAndVerifyLicense are left out of the list
							// altogether, so they are never found by serial number through this
							// property.
							retVal = new List<IdentityLicenseInfo>();

							foreach(TLicense license in LicenseStore.Licenses)
							{
								IdentityLicenseInfo ilinfo;
								if(IdentityLicenseInfo.TryParseAndVerifyLicense(license.SerialNumber, license.OrganizationName, license.LicenseGroupId, out ilinfo))
								{
									retVal.Add(ilinfo);
								}
							}
							
							// Only verified TimeLimited licenses with a group take part in
							// replacement; within each group one license stays active and the
							// others are marked replaced.
							IGrouping<int?, IdentityLicenseInfo>[] timeLimitedLicensesGroups = retVal
								.Where(l => l.LicenseType == LicenseType.TimeLimited && l.IsVerifiedState && l.LicenseGroupId != null)
								.GroupBy(l => l.LicenseGroupId)
								.ToArray();
							
							foreach(IGrouping<int?, IdentityLicenseInfo> g in timeLimitedLicensesGroups)
							{
								List<IdentityLicenseInfo> items = g.ToList();
								if(items.Count > 1)
								{
									IdentityLicenseInfo nonReplacedTimeLimitedLicense;
									// The winner is the license with the latest expiry. Expiry is
									// compared as file time, so two licenses are tied only when
									// their dates are equal to the tick.
									List<IdentityLicenseInfo> items_exp = (
										from z in items
										group z by z.ExpireDate.ToFileTimeUtc() into exp_grp
										orderby exp_grp.Key descending
										select exp_grp).First().ToList();
									
									if(items_exp.Count == 1)
									{
										nonReplacedTimeLimitedLicense = items_exp.First();
									}
									else
									{
										// When expiries tie, the license with the larger
										// MaxUsersNumber wins. For example, two licenses expiring
										// on the same day with 50 and 100 users leave the 100-user
										// license active.
										List<IdentityLicenseInfo> items_act_number = (
											from act_number in items_exp
											group act_number by act_number.MaxUsersNumber into act_number_grp
											orderby act_number_grp.Key descending
											select act_number_grp).First().ToList();
										if(items_act_number.Count == 1)
										{
											nonReplacedTimeLimitedLicense = items_act_number.First();
										}
										else
										{
											// A tie on both expiry and user count has no winner,
											// so building the list fails and nothing is cached for
											// this STS.
											throw new InvalidOperationException($"Ошибка инициализации лицензий для [{StsUniqueId}]: найдено больше одной TimeLimited лицензии с одинаковым временем истечения и количеством активаций."
												+ DebugPrintLicenseDescriptions(retVal));
										}
									}
									
									foreach(IdentityLicenseInfo license in items)
									{
										if(license.SerialNumber != nonReplacedTimeLimitedLicense.SerialNumber)
										{
											// Licenses are matched by serial number, so a replaced
											// license stays in the list with a changed state.
											// Searches that require IsVerifiedState then skip it.
											license.SetReplacedState();
										}
									}
								}
							}
							
							// TryAdd does not overwrite an entry, and the build runs under ldLock,
							// so only one list is stored for each STS.
							_LicenseDescriptionsBySts.TryAdd(StsUniqueId, retVal);
						}
					}
				}
				// Callers get the shared cached list itself. Changes made to its items, or
				// removals from it, are seen by every manager instance of the same STS.
				return retVal;
			}
		}

		
		/// <summary>
		///     Лицензия на использование CloudCSP.
		/// </summary>
		public virtual IList<IdentityLicenseInfo> CloudCspLicenses
		{
			get
			{
				// A new filtered list is built on each read, so changes to the returned list do
				// not reach the cache.
				return LicensesDescriptions.Where(x => x.IdentityMethodType == LicenseIdentityMethodTypes.CloudCsp).ToList();
			}
		}

		/// <summary>
		///     Лицензия на использование SimAuth.
		/// </summary>
		public virtual IList<IdentityLicenseInfo> SimAuthLicenses
		{
			get
			{
				return LicensesDescriptions.Where(x => x.IdentityMethodType == LicenseIdentityMethodTypes.SimAuth).ToList();
			}
		}

		/// <summary>
		///     Лицензия на использование мобильного приложения.
		/// </summary>
		public virtual IList<IdentityLicenseInfo> MobileAuthLicenses
		{
			get
			{
				return LicensesDescriptions.Where(x => x.IdentityMethodType == LicenseIdentityMethodTypes.Mobile).ToList();
			}
		}
		
		/// <summary>
		///     Лицензия на использование myDSS.
		/// </summary>
		public virtual IList<IdentityLicenseInfo> MyDssAuthLicenses
		{
			get
			{
				return LicensesDescriptions.Where(x => x.IdentityMethodType == LicenseIdentityMethodTypes.MyDss).ToList();
			}
		}

		public IAuthnMethodSubscriptionStore<TUser> SubscriptionsStore { get; }
		
		public AuthTokenManager<TAuthnToken> AuthnTokenManager { get; }
		
		protected ILicenseStore<TLicense> LicenseStore { get; }
		
		protected IIdentityPolicyStore<TIdentityPolicy> IdentityPolicyStore { get; }
		
		protected DssUserManager<TUser> UserManager { get; }
		
		private INotificationManager NotificationManаger { get; }

		private readonly string StsUniqueId;

		
		public LicenseManager(
			string stsUniqueId,
			IAuthnMethodSubscriptionStore<TUser> authnMethodSubscriptionStore,
			ILicenseStore<TLicense> store,
			IIdentityPolicyStore<TIdentityPolicy> identityPolicyStore,
			AuthTokenManager<TAuthnToken> authnTokenManager,
			DssUserManager<TUser> userManager,
			INotificationManager notificationManager)
		{
			StsUniqueId = stsUniqueId;
			SubscriptionsStore = authnMethodSubscriptionStore ?? throw new ArgumentNullException(nameof(authnMethodSubscriptionStore));
			AuthnTokenManager = authnTokenManager ?? throw new ArgumentNullException(nameof(authnTokenManager));
			UserManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
			LicenseStore = store ?? throw new ArgumentNullException(nameof(store));
			IdentityPolicyStore = identityPolicyStore ?? throw new ArgumentNullException(nameof(identityPolicyStore));
			NotificationManаger = notificationManager ?? throw new ArgumentNullException(nameof(notificationManager));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		protected virtual void Dispose(bool disposing)
		{
			// Only the license store is released. Later calls to members that check
			// ThrowIfDisposed throw; the other members do not check.
			if(disposing && !disposed)
			{
				LicenseStore.Dispose();
			}
			disposed = true;
		}

		private void ThrowIfDisposed()
		{
			if(disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		private static readonly object ldLock = new object();
		
		private Dictionary<int, IdentityLicenseGroup> _LicenseGroupsById;
		
		private Dictionary<int, IdentityLicenseGroup> LicenseGroupsById
		{
			get
			{
				// The groups are loaded once per manager instance and then changed only through
				// the create, update and delete methods of this instance, so changes made by
				// another instance are not seen here.
				if(_LicenseGroupsById == null)
				{
					_LicenseGroupsById = IdentityPolicyStore.Policies
						.Where(p => p.Type == IdentityPolicyTypes.LicenseGroup)
						.ToList()
						.Select(p => new IdentityLicenseGroup(p, IdentityPolicyStore.GetAttachedGroups(p)))
						.ToDictionary(p => p.Id, p => p);
				}

				return _LicenseGroupsById;
			}
		}
		
		
		/// <summary>
		///     Группы лицензий с разделением лицензий в зависимости от назначения.
		/// </summary>
		public IEnumerable<IdentityLicenseGroup> LicenseGroups => LicenseGroupsById.Values;

		
		public async Task CreateLicenseGroupAsync(IdentityLicenseGroup licenseGroup)
		{
			if(licenseGroup.LicenseeGroups != null)
			{
				foreach(int groupId in licenseGroup.LicenseeGroups)
				{
					// A user group may be attached to only one license group. The check skips the
					// group being saved, so saving a group again with its own user groups is
					// allowed.
					IdentityLicenseGroup group = LicenseGroups.FirstOrDefault(lg => lg.Id != licenseGroup.Id && lg.LicenseeGroups.Contains(groupId));
					if(group != null)
					{
						throw new InvalidOperationException($"Группа пользователей с идентификатором [{groupId}]" +
							$" не может быть привязана к группе лицензий с идентификатором [{licenseGroup.Id}]," +
							" так как данная группа пользователей уже привязана" +
							$" к группе лицензий с идентификатором [{@group.Id}].");
					}
				}
			}
			
			TIdentityPolicy identityPolicy = new TIdentityPolicy
			{
				Type = licenseGroup.Type,
				Value = licenseGroup.Serialize()
			};
			
			// The policy is created first, because it assigns the Id that the attached groups and
			// the cache key depend on.
			await IdentityPolicyStore.CreateAsync(identityPolicy);
			
			if(!CommonUtil.IsNullOrEmpty(licenseGroup.LicenseeGroups))
			{
				await IdentityPolicyStore.SetAttachedGroupsAsync(identityPolicy, licenseGroup.LicenseeGroups);
			}

			// The caller's object gets the store-assigned Id and is kept as the cached instance.
			licenseGroup.Id = identityPolicy.Id;

			LicenseGroupsById.AddOrUpdate(licenseGroup.Id, licenseGroup);
		}
		
		public async Task UpdateLicenseGroupAsync(IdentityLicenseGroup licenseGroup)
		{
			TIdentityPolicy identityPolicy = await IdentityPolicyStore.FindByIdAsync(licenseGroup.Id);
			if(identityPolicy == null)
			{
				throw new InvalidOperationException($"Группа лицензий с идентификатором [{licenseGroup.Id}] не найдена.");
			}
			
			if(licenseGroup.LicenseeGroups != null)
			{
				foreach(int groupId in licenseGroup.LicenseeGroups)
				{
					IdentityLicenseGroup group = LicenseGroups.FirstOrDefault(lg => lg.Id != licenseGroup.Id && lg.LicenseeGroups.Contains(groupId));
					if(group != null)
					{
						throw new InvalidOperationException($"Группа пользователей с идентификатором [{groupId}]" +
							$" не может быть привязана к группе лицензий с идентификатором [{licenseGroup.Id}]," +
							" так как данная группа пользователей уже привязана" +
							$" к группе лицензий с идентификатором [{@group.Id}].");
					}
				}
			}

			identityPolicy.Value = licenseGroup.Serialize();

			await IdentityPolicyStore.UpdateAsync(identityPolicy);
			
			// A null LicenseeGroups leaves the attachments as they are, while an empty list is
			// passed on to the store.
			if(licenseGroup.LicenseeGroups != null)
			{
				await IdentityPolicyStore.SetAttachedGroupsAsync(identityPolicy, licenseGroup.LicenseeGroups);
			}

			// The caller's object replaces the cached group, so the cache holds whatever instance
			// was passed in.
			LicenseGroupsById[licenseGroup.Id] = licenseGroup;
		}
		
		public async Task DeleteLicenseGroupAsync(IdentityLicenseGroup licenseGroup)
		{
			TIdentityPolicy identityPolicy = await IdentityPolicyStore.FindByIdAsync(licenseGroup.Id);
			if(identityPolicy == null)
			{
				throw new InvalidOperationException($"Группа лицензий с идентификатором [{licenseGroup.Id}] не найдена.");
			}

			// The group is deleted from the store before its licenses are detached. If the loop
			// below fails partway, some licenses still point to a group that no longer exists.
			await IdentityPolicyStore.DeleteAsync(identityPolicy);
			
			LicenseGroupsById.Remove(licenseGroup.Id);
			
			// UpdateLicenseAsync clears the shared description cache, and the next read of
			// LicensesDescriptions builds a new list, so the loop is enumerating a list that is no
			// longer cached.
			foreach(IdentityLicenseInfo license in LicensesDescriptions.Where(l => l.LicenseGroupId == licenseGroup.Id))
			{
				// The store record is found by serial number. Each one found here is expected to
				// exist, because the list was built from the store.
				TLicense lic = FindById(license.SerialNumber);
				lic.LicenseGroupId = null;
				
				license.LicenseGroupId = null;

				await UpdateLicenseAsync(lic);
			}
		}

		
		/// <summary>
		///     Создает новую лицензию.
		/// </summary>
		/// <param name="license">Информация о новой лицензии.</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="license" /> есть <see langword="null" />.</exception>
		public virtual async Task CreateLicenseAsync(TLicense license)
		{
			ThrowIfDisposed();
			if(license == null)
			{
				throw new ArgumentNullException(nameof(license));
			}
			
			if(!IdentityLicenseInfo.TryParseAndVerifyLicense(license.SerialNumber, license.OrganizationName, license.LicenseGroupId, out var newLicenseInfo))
			{
				// The parsed info is returned even when verification fails, so the reason comes
				// from its additional information.
				throw new InvalidOperationException(newLicenseInfo.GetAdditionalInfo());
			}
			
			// The blacklist check runs after parsing, so only licenses that parse are checked
			// against it.
			LicenseBlackList.CheckLicense(newLicenseInfo);

			// Duplicates are found by exact, case-sensitive serial match against the verified
			// descriptions only.
			if(LicensesDescriptions.Any(x => x.SerialNumber == newLicenseInfo.SerialNumber))
			{
				throw new InvalidOperationException(string.Format(Resources.ErrMsgLicenseAlreadyExists, newLicenseInfo.SerialNumber));
			}

			// A new license must have a license group; only UpdateLicenseAsync can later set it to
			// null.
			if(!license.LicenseGroupId.HasValue)
			{
				throw new InvalidOperationException("Лицензия должна быть привязана к группе лицензий. Заполните параметр LicenseGroupId.");
			}
			if(!LicenseGroupsById.ContainsKey(license.LicenseGroupId.Value))
			{
				throw new InvalidOperationException($"Группа лицензий с идентификатором [{license.LicenseGroupId.Value}] не найдена.");
			}

			CheckLicenseNewLicenseGroupAssertions(newLicenseInfo, license.LicenseGroupId);
			
			await LicenseStore.CreateAsync(license);

			// The cache for every STS is cleared, not just this one, so the next read of any
			// manager rebuilds its list from its store.
			_LicenseDescriptionsBySts.Clear();
		}


		/// <summary>
		///     Обновляет информацию для существующей лицензии.
		/// </summary>
		/// <param name="license">Обновленная информация о лицензии.</param>
        /// <exception cref="System.ArgumentNullException">Аргумент <paramref name="license" /> есть <see langword="null" />.</exception>
		
		public virtual async Task UpdateLicenseAsync(TLicense license)
		{
			ThrowIfDisposed();
			if(license == null)
			{
				throw new ArgumentNullException(nameof(license));
			}

			// First throws when the serial is not among the parsed descriptions, which includes
			// licenses that failed verification.
			IdentityLicenseInfo licenseInfo = LicensesDescriptions.First(l => l.SerialNumber == license.SerialNumber);
			if(licenseInfo.LicenseGroupId != license.LicenseGroupId)
			{
				if(license.LicenseGroupId.HasValue && !LicenseGroupsById.ContainsKey(license.LicenseGroupId.Value))
				{
					throw new InvalidOperationException( $"Группа лицензий с идентификатором [{license.LicenseGroupId.Value}] не найдена.");
				}
				
				// The group rules are checked only when the group changes. A null group skips
				// them, because CheckLicenseNewLicenseGroupAssertions returns early.
				CheckLicenseNewLicenseGroupAssertions(licenseInfo, license.LicenseGroupId);
				
				licenseInfo.LicenseGroupId = license.LicenseGroupId;
			}
			
			await LicenseStore.UpdateAsync(license);
			
			// A null counter is treated as zero users. The free-slot state is recalculated on an
			// item that the following Clear drops from the cache.
			licenseInfo.UpdateUsersCountAndCheckFree(license.Counter ?? 0);
			
			_LicenseDescriptionsBySts.Clear();
		}
		
		
		private void CheckLicenseNewLicenseGroupAssertions(IdentityLicenseInfo newLicenseInfo, int? newLicenseGroupId)
		{
			// A license with no group has no group rules to break.
			if(!newLicenseGroupId.HasValue)
			{
				return;
			}
			
			// The license itself is left out, case-insensitively, so that an update does not
			// collide with its own earlier entry.
			List<IdentityLicenseInfo> newGroupLicenses = LicensesDescriptions
				.Where(l => l.LicenseGroupId == newLicenseGroupId && !l.SerialNumber.Equals(newLicenseInfo.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
				.ToList();
			
			List<IdentityLicenseInfo> newGroupLicensesForMethod = newGroupLicenses
				.Where(l => l.IdentityMethodType == newLicenseInfo.IdentityMethodType)
				.ToList();

			// TimeLimited licenses may share a group and method only with other TimeLimited
			// licenses, and no two may have the same expiry and user count, which is the tie that
			// the replacement pass in LicensesDescriptions cannot settle.
			if(newLicenseInfo.LicenseType == LicenseType.TimeLimited)
			{
				if(newGroupLicensesForMethod.Any(l => l.LicenseType != LicenseType.TimeLimited))
				{
					throw new InvalidOperationException("Нельзя добавить TimeLimited лицензию в группу с другими типами лицензий.");
				}

				IdentityLicenseInfo expLicense = newGroupLicensesForMethod.FirstOrDefault(l => l.LicenseType == LicenseType.TimeLimited
					&& l.ExpireDate == newLicenseInfo.ExpireDate
					&& l.MaxUsersNumber == newLicenseInfo.MaxUsersNumber);
				if(expLicense != null)
				{
					throw new InvalidOperationException($"В группе лицензий уже присутствует аналогичная TimeLimited лицензия: серийный номер - {expLicense.SerialNumber}.");
				}
			}

			// A group that already has a Demo license for the same method accepts no further
			// license for that method.
			IdentityLicenseInfo demoLicense = newGroupLicensesForMethod.FirstOrDefault(x => x.LicenseType == LicenseType.Demo);
			if(demoLicense != null)
			{
				throw new InvalidOperationException($"Нельзя добавить лицензию в группу лицензий с демонстрационной лицензией ({demoLicense.SerialNumber}).");
			}

			// Mobile and MyDss licenses exclude each other across the whole group, not only within
			// one method type.
			if(newLicenseInfo.IdentityMethodType == LicenseIdentityMethodTypes.Mobile || newLicenseInfo.IdentityMethodType == LicenseIdentityMethodTypes.MyDss)
			{
				// между myDSS и DSS Client - взаимоисключающие лицензии
				if (newLicenseInfo.IdentityMethodType == LicenseIdentityMethodTypes.Mobile)
				{
					if (newGroupLicenses.Any(l => l.IdentityMethodType == LicenseIdentityMethodTypes.MyDss))
					{
						throw new InvalidOperationException(
							$"Невозможно добавить лицению myDSS, так как уже зарегистрированная лицензия на использование мобильного приложения имеет другой тип (DSS Client).");
					}
				}
				
				if (newLicenseInfo.IdentityMethodType == LicenseIdentityMethodTypes.MyDss)
				{
					if (newGroupLicenses.Any(l => l.IdentityMethodType == LicenseIdentityMethodTypes.Mobile))
					{
						throw new InvalidOperationException(
							$"Невозможно добавить лицению DSS Client, так как уже зарегистрированная лицензия на использование мобильного приложения имеет другой тип (myDSS).");
					}
				}
				
				// Within one method, subscription licenses and base licenses cannot be mixed, and
				// all subscription licenses must share one period in months.
				IdentityLicenseInfo subscriptionLicense = newGroupLicensesForMethod.FirstOrDefault(x => x.LicenseType == LicenseType.Subscription);
				if(newLicenseInfo.LicenseType != LicenseType.Subscription)
				{
					if(subscriptionLicense != null)
					{
						throw new InvalidOperationException("Невозможно активировать Базовую лицензию, так как уже активирована лицензия на Подписки.");
					}
				}
				else
				{
					if(newGroupLicensesForMethod.FirstOrDefault(x => x.LicenseType != LicenseType.Subscription) != null)
					{
						throw new InvalidOperationException("Невозможно активировать лицензию на Подписки, так как уже активирована Базовая лицензия.");
					}

					if(subscriptionLicense != null && subscriptionLicense.SubscriptionPeriod != newLicenseInfo.SubscriptionPeriod)
					{
						throw new InvalidOperationException(
							"Лицензии типа [Subscription] должны иметь одинаковый срок периода активации:" +
							$" [{subscriptionLicense.SubscriptionPeriod} месяцев].");
					}
				}
			}
		}
		
		
		/// <summary>
		///     Обновляет количество использованных лицензий.
		/// </summary>
		/// <param name="licenseSerial">Серийный номер лицензии. Не может быть пустым.</param>
		/// <param name="count">Количество используемых лицензий. Одна лицензия - 1 пользователь.</param>
		public virtual async Task UpdateLicenseCounterOnlyAsync(string licenseSerial, int count)
		{
			ThrowIfDisposed();
			// The counter is set to the value given, not added to. The cached description must
			// exist, so licenses that failed verification cannot be updated here.
			IdentityLicenseInfo licenseInfo = LicensesDescriptions.FirstOrDefault(l => l.SerialNumber == licenseSerial);
			TLicense license = FindById(licenseSerial);
			if(licenseInfo == null || license == null)
			{
				throw new InvalidOperationException($"Лицензия с идентификатором [{licenseSerial}] не найдена.");
			}

			license.Counter = count;
			await LicenseStore.UpdateCounterAsync(license);
			licenseInfo.UpdateUsersCountAndCheckFree(license.Counter.GetValueOrDefault());
		}
		

		/// <summary>
		///     Удаляет структуру с информацией о лицензии из хранилища <see cref="ILicenseStore{TLicense}" />.
		/// </summary>
		/// <param name="serialNumber">Серийный номер лицензии.</param>
		public virtual async Task DeleteAsync(string serialNumber)
		{
			ThrowIfDisposed();
			// The store row is deleted before the cache entry is looked up. If the serial is not
			// in the cache, First throws after the delete has already happened.
			await LicenseStore.DeleteAsync(serialNumber);

			IdentityLicenseInfo licenseInfo = LicensesDescriptions.First(x => x.SerialNumber == serialNumber);
			// The entry is removed from the shared cached list, so every manager of this STS stops
			// seeing it at once.
			LicensesDescriptions.Remove(licenseInfo);
		}
		

		/// <summary>
		///     Ищет лицензию по идентификатору (серийному номеру).
		/// </summary>
		/// <param name="id">Идентификатор (серийный номер).</param>
		/// <returns>Искомая лицензия или <see langword="null" />, если лицензия не найдена.</returns>
		public virtual TLicense FindById(string id)
		{
			ThrowIfDisposed();
			return LicenseStore.FindById(id);
		}

		
		/// <summary>
		///     Активация аутентификатории на устройство аутентификации и выдача новой лицензии.
		///     Существующая лицензия, выданная устройству аутентификации, будет отозвана.
		/// </summary>
		/// <param name="methodType">Тип метода аутентификации.</param>
		/// <param name="token">Устройство аутентификации.</param>
		/// <param name="actorIdentity">Субъект (администратор или представитель удостоверяющий центра, выполняющий активацию/деактивацию).</param>
		/// <param name="delegatedIdentity">Делегированный субъект (пользователь для которого выполняется активация/деактивация стоким администратором или представителем удостоверяющего центра).</param>
		/// <returns>
		///     <para>True, если была найдена подходящая лицензия и токен успешно лицензирован, иначе - false.</para>
		///     <para>Причиной неуспеха является отсутствие свободной лицензии для активации.</para>
		///	</returns>
		/// <exception cref="InvalidOperationException">Тип лицензии <paramref name="methodType" /> не является Token.</exception>
		public async Task<IdentityResult> ActivateTokenLicenseAsync(LicenseIdentityMethodTypes methodType, TAuthnToken token,  IIdentity actorIdentity, IIdentity delegatedIdentity = null)
		{
			// Only CloudCsp and SimAuth are licensed per token; Mobile and MyDss are licensed
			// through subscriptions.
			if(methodType != LicenseIdentityMethodTypes.CloudCsp && methodType != LicenseIdentityMethodTypes.SimAuth)
			{
				throw new InvalidOperationException($"Лицензия на [{methodType}] не предоставляет возможность активации на устройство аутентификации.");
			}
			
			// The delegated user's groups decide the license group when there is one; otherwise
			// the actor's groups do.
			int? licenseGroupId = await GetSubjectIdentityLicenseGroupIdAsync(delegatedIdentity ?? actorIdentity, methodType);

			IdentityLicenseInfo newLicenseInfo = FindFreeTokenLicenseForNewUser(methodType, licenseGroupId, out IdentityResult findResult);
			if(newLicenseInfo == null)
			{
				return IdentityResult.Failed($"Свободная лицензия на [{methodType}] не найдена. {findResult.Errors.First()}");
			}

			// Any serial already on the token is overwritten without being released. The token's
			// number of uses is counted directly from the tokens, so no counter needs to change.
			token.LicenseSerialNumber = newLicenseInfo.SerialNumber;

			IdentityResult result = await AuthnTokenManager.UpdateAsync(token);
			if(result.Succeeded)
			{
				bool isSimAuth = methodType == LicenseIdentityMethodTypes.SimAuth;
				DSSMessage message = CreateIdentityMessage(actorIdentity, delegatedIdentity, isSimAuth ? EventTypeEnum.SimAuthLicenseActivated : EventTypeEnum.CloudCspLicenseActivated);
				message.Set("LicenseSerial", token.LicenseSerialNumber);
				if(isSimAuth)
				{
					message.Set("SerialNumber", token.Serial);
				}
				// The notification is sent only after the token is saved successfully; a failed
				// save returns its result without notifying.
				NotificationManаger.Notify(message, true);
			}
			
			return result;
		}

		/// <summary>
		///     Отключение использования лицензии на устройстве аутентификации.
		///     Это необходимо для того, чтобы у пользователя было корректное поведение при работе в С/П DSS.
		///     Серверные лицензии отключать не нужно, т.к. они уже активированы по описанию их назначения.
		/// </summary>
		/// <param name="methodType">Тип метода аутентификации.</param>
		/// <param name="token">Устройство аутентификации.</param>
		/// <param name="actorIdentity">Субъект (администратор или представитель удостоверяющий центра, выполняющий активацию/деактивацию).</param>
		/// <param name="delegatedIdentity">Делегированный субъект (пользователь для которого выполняется активация/деактивация стоким администратором или представителем удостоверяющего центра).</param>
		/// <exception cref="InvalidOperationException">Тип лицензии <paramref name="methodType" /> не является Token.</exception>
		public async Task<IdentityResult> DeactivateTokenLicenseAsync(LicenseIdentityMethodTypes methodType, TAuthnToken token, IIdentity actorIdentity, IIdentity delegatedIdentity = null)
		{
			if(methodType != LicenseIdentityMethodTypes.CloudCsp && methodType != LicenseIdentityMethodTypes.SimAuth)
			{
				throw new InvalidOperationException($"Лицензия на [{methodType}] не предоставляет возможность активации на устройство аутентификации.");
			}
			
			// The old serial is read before it is cleared, so the notification can still name it.
			string licenseSerial = token.LicenseSerialNumber;
			
			token.LicenseSerialNumber = null;

			IdentityResult result = await AuthnTokenManager.UpdateAsync(token);
			if(result.Succeeded)
			{
				bool isSimAuth = methodType == LicenseIdentityMethodTypes.SimAuth;
				DSSMessage message = CreateIdentityMessage(actorIdentity, delegatedIdentity, isSimAuth ? EventTypeEnum.SimAuthLicenseDeactivated : EventTypeEnum.CloudCspLicenseDeactivated);
				message.Set("LicenseSerial", licenseSerial);
				if(isSimAuth)
				{
					message.Set("SerialNumber", token.Serial);
				}
				NotificationManаger.Notify(message, true);
			}
			
			return result;
		}
		
		/// <summary>
		///     Ищет свободную лицензию для нового устройства аутентификации или пользователя.
		/// </summary>
		/// <param name="methodType">Тип устройства аутентификации.</param>
		/// <param name="licenseGroupId">Группа лицензий, к которой принадлежит пользователь.</param>
		/// <returns>
		///     Описание лицензии или <see langword="null" />, если свободная лицензия
		///     для устройства аутентификации не найдена.
		/// </returns>
		/// <exception cref="InvalidOperationException">Невалидный тип лицензии <paramref name="methodType" />.</exception>
		public IdentityLicenseInfo FindFreeTokenLicenseForNewUser(LicenseIdentityMethodTypes methodType, int? licenseGroupId)
		{
			return FindFreeTokenLicenseForNewUser(methodType, licenseGroupId, out IdentityResult _);
		}

		/// <summary>
		///     Ищет свободную лицензию для нового устройства аутентификации или пользователя.
		/// </summary>
		/// <param name="methodType">Тип устройства аутентификации.</param>
		/// <param name="licenseGroupId">Группа лицензий, к которой принадлежит пользователь.</param>
		/// <param name="findResult">Результат операции.</param>
		/// <returns>
		///     Описание лицензии или <see langword="null" />, если свободная лицензия
		///     для устройства аутентификации не найдена.
		/// </returns>
		/// <exception cref="InvalidOperationException">Невалидный тип лицензии <paramref name="methodType" />.</exception>
		public IdentityLicenseInfo FindFreeTokenLicenseForNewUser(LicenseIdentityMethodTypes methodType, int? licenseGroupId, out IdentityResult findResult)
		{
			if(methodType != LicenseIdentityMethodTypes.CloudCsp && methodType != LicenseIdentityMethodTypes.SimAuth)
			{
				throw new InvalidOperationException($"Лицензия на [{methodType}] не предоставляет возможность активации на устройство аутентификации.");
			}

			// A user with no license group gets a failure result here, not an exception.
			if(!licenseGroupId.HasValue)
			{
				findResult = IdentityResult.Failed($"Не найдено ни одной лицензии для токена [{methodType}] в группе лицензий пользователя." + DebugPrintLicenseDescriptions(LicensesDescriptions));
				return null;
			}
			
			List<IdentityLicenseInfo> licenses = LicensesDescriptions
				.Where(l => l.IdentityMethodType == methodType && l.LicenseGroupId == licenseGroupId && l.IsVerifiedState)
				.ToList();
			
			// Search order: a Demo license with free slots, then TrialBySerial followed by
			// Permanent, then TimeLimited.
			IdentityLicenseInfo demoLicense = licenses.FirstOrDefault(l => l.LicenseType == LicenseType.Demo);
			if(demoLicense != null && HasFreeLicenseForNewUser(demoLicense))
			{
				findResult = IdentityResult.Success;
				return demoLicense;
			}
			
			// SingleOrDefault throws when the method and group have more than one verified
			// TrialBySerial license.
			IdentityLicenseInfo trialBySerialLicense = licenses.SingleOrDefault(l => l.LicenseType == LicenseType.TrialBySerial);
			if(trialBySerialLicense != null)
			{
				if(HasFreeLicenseForNewUser(trialBySerialLicense))
				{
					findResult = IdentityResult.Success;
					return trialBySerialLicense;
				}
				
				// Permanent licenses are only looked at when a TrialBySerial license is present in
				// the group.
				IdentityLicenseInfo permanentLicense = licenses.FirstOrDefault(l => l.LicenseType == LicenseType.Permanent && HasFreeLicenseForNewUser(l));
				if(permanentLicense != null)
				{
					findResult = IdentityResult.Success;
					return permanentLicense;
				}
			}
			
			IdentityLicenseInfo expLicense = licenses.FirstOrDefault(l => l.LicenseType == LicenseType.TimeLimited && HasFreeLicenseForNewUser(l));
			if(expLicense == null)
			{
				findResult = IdentityResult.Failed($"Не найдено ни одной лицензии для токена [{methodType}]");
				return null;
			}
			
			findResult = IdentityResult.Success;
			return expLicense;
		}
		
		/// <summary>
		///     Количество назначенных лицензий.
		/// </summary>
		/// <param name="licenseInfo">Лицензия.</param>
		
		public int GetAssignedUsersNumber(IdentityLicenseInfo licenseInfo)
		{
			switch(licenseInfo.IdentityMethodType)
			{
				case LicenseIdentityMethodTypes.CloudCsp:
				case LicenseIdentityMethodTypes.SimAuth:
					// Token licenses are counted from the tokens that carry the serial; Mobile and
					// MyDss licenses use the stored counter.
					return AuthnTokenManager.Tokens.Count(t => t.LicenseSerialNumber == licenseInfo.SerialNumber);
				case LicenseIdentityMethodTypes.Mobile:
				case LicenseIdentityMethodTypes.MyDss:
					TLicense license = LicenseStore.FindById(licenseInfo.SerialNumber);
					if(license == null)
					{
						throw new InvalidOperationException($"Лицензия с серийным номером [{licenseInfo.SerialNumber}] не найдена.");
					}
					
					return license.Counter ?? 0;
				default:
					throw new NotSupportedException($"Лицензия на [{licenseInfo.IdentityMethodType}] не поддерживается.");
			}
		}
		
		private bool HasFreeLicenseForNewUser(IdentityLicenseInfo licenseInfo)
		{
			// Checking for free slots also stores the current user count in the description, so
			// this check changes cached state.
			return licenseInfo.UpdateUsersCountAndCheckFree(GetAssignedUsersNumber(licenseInfo));
		}

		public IdentityLicenseInfo GetLicenseInfo(string serialNumber, string organizationName, int? licenseGroupId)
		{
			// The parse result is not checked; the returned info can be unverified, or null if the
			// parser gives none.
			IdentityLicenseInfo.TryParseAndVerifyLicense(serialNumber, organizationName, licenseGroupId, out var licenseInfo);
			return licenseInfo;
		}

		/// <summary>
		///     Метод аутентификации требует лицензии для выполнения на устройствах <see cref="IAuthTokenStore{TAuthnToken}.AuthnTokens">аутентификации</see>.
		/// </summary>
		/// <param name="authnMethod">Метод аутентификации.</param>
		/// <param name="authnMethodLevel">Уровень метода, который будет использоваться для аутентификации.</param>
		/// <returns><see langword="true"/> - если для метода необходима лицензия, иначе - <see langword="false"/>.</returns>
		public bool IsAuthnMethodRequiresLicense(TAuthnMethod authnMethod, int authnMethodLevel)
		{
			// MyDss needs a license only above level 0; Mobile always needs one.
			return authnMethod.Type == MethodTypes.Mobile
				|| (authnMethod.Type == MethodTypes.MyDss && authnMethodLevel > 0);
		}

		/// <summary>
		///     Проверяет, что для заданного пользователя и метода аутентификации имеется возможность активировать лицензию.
		///     Кроме этого, анализируются типы методов, чтобы обнаружить несовпадение лицензий (например, Mobile и MyDss).
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		public async Task<IdentityResult> ActivateAuthnMethodLicenseAsync(TUser user, TAuthnMethod authnMethod)
		{
			switch(authnMethod.Type)
			{
				case MethodTypes.Mobile:
					return await ActivateAuthnMethodLicenseInternalAsync(user, LicenseIdentityMethodTypes.Mobile, authnMethod);
				case MethodTypes.MyDss:
					int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, LicenseIdentityMethodTypes.MyDss);
					// MyDss uses MyDss licenses only when the user's license group has any;
					// otherwise it falls back to Mobile licenses.
					return await ActivateAuthnMethodLicenseInternalAsync(user, licenseGroupId != null ? LicenseIdentityMethodTypes.MyDss : LicenseIdentityMethodTypes.Mobile, authnMethod);
			}
			
			return IdentityResult.Success;
		}

		/// <summary>
		///     Проверяет, что для заданного пользователя и метода аутентификации имеется возможность обновить лицензию.
		///     Метод обновляет информацию о подпсике на метод, используя информацию о лицензии в моменте.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="subscriptionInfo">Существующая подписка пользователя на метод аутентификации.</param>
		/// <remarks>
		///     В случае, если в момент обновления лицензии у пользователя по одному и тому же методу
		///     будут лицензии с правами выше, чем заданные, то будет выдана новая лицензия с более высокими правами.
		/// </remarks>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		public async Task<IdentityResult> UpdateAuthnMethodLicenseAsync(TUser user, AuthnMethodSubscriptionInfo subscriptionInfo)
		{
			switch(subscriptionInfo.Method.Type)
			{
				case MethodTypes.Mobile:
					return await UpdateAuthnMethodLicenseInternalAsync(user, subscriptionInfo, LicenseIdentityMethodTypes.Mobile);
				case MethodTypes.MyDss:
					int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, LicenseIdentityMethodTypes.MyDss);
					return await UpdateAuthnMethodLicenseInternalAsync(user, subscriptionInfo, licenseGroupId != null ? LicenseIdentityMethodTypes.MyDss : LicenseIdentityMethodTypes.Mobile);
			}

			// Only Mobile and MyDss subscriptions can be renewed; other method types throw here,
			// while activation and deactivation return Success for them.
			throw new InvalidOperationException($"Неизвестный тип лицензии [{subscriptionInfo.Method.Type}].");
		}

		/// <summary>
		///     Проверяет, что для заданного пользователя была выдана лицензии на мобильную аутентификацию, деактивирует информацию о лицензии.
		///     Если пользователь использует лицензию совместно на мобильное устройство и устройство аутентификации,
		///     то следует убедиться, что пользователю выдана лицензия для устройства аутентификации.
		///     Если нет, то следует выдать лицензию для устройства аутентификации.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		public async Task<IdentityResult> DeactivateAuthnMethodLicenseAsync(TUser user, TAuthnMethod authnMethod)
		{
			switch(authnMethod.Type)
			{
				case MethodTypes.Mobile:
					return await DeactivateAuthnMethodLicenseInternalAsync(user, LicenseIdentityMethodTypes.Mobile, authnMethod);
				case MethodTypes.MyDss:
					int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, LicenseIdentityMethodTypes.MyDss);
					return await DeactivateAuthnMethodLicenseInternalAsync(user, licenseGroupId != null ? LicenseIdentityMethodTypes.MyDss : LicenseIdentityMethodTypes.Mobile, authnMethod);
			}

			return IdentityResult.Success;
		}

		private async Task<IdentityResult> ActivateAuthnMethodLicenseInternalAsync(TUser user, LicenseIdentityMethodTypes methodType, TAuthnMethod mobileAuthnMethod)
		{
			try
			{
				IList<AuthnMethodSubscriptionInfo> subscription = await SubscriptionsStore.GetAuthnMethodsSubscriptionsAsync(user, mobileAuthnMethod);
				if(subscription != null && subscription.Any())
				{
					// Only the first subscription is looked at. A valid one is kept as it is, and
					// a stale one is renewed without checking whether the method is still
					// assigned.
					AuthnMethodSubscriptionInfo firstSubscription = subscription.First();
					
					IdentityResult isSubscValid = IsSubscriptionValid(firstSubscription);
					if(isSubscValid.Succeeded)
					{
						return IdentityResult.Success;
					}

					return await UpdateAuthnMethodLicenseInternalAsync(user, firstSubscription, methodType, true);
				}

				int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, methodType);

				IdentityResult findResult = FindFreeAuthnMethodLicenseForNewUser(licenseGroupId, methodType, out IdentityLicenseInfo licenseInfo);
				if(!findResult.Succeeded)
				{
					return IdentityResult.Failed("Не удалось назначить пользователю новую лицензию.\n" + findResult.Errors.First());
				}

				var subscriptionInfo = new AuthnMethodSubscriptionInfo
				{
					LicenseSerial = licenseInfo.SerialNumber,
					Method = mobileAuthnMethod
				};
				
				if(licenseInfo.LicenseType == LicenseType.Subscription)
				{
					// The subscription term starts from local time now. For example, a 12-month
					// period started on the 31st of a month ends on the last day of a shorter
					// month, as AddMonths clamps the day.
					DateTime tmpExpDate = DateTime.Now.AddMonths((int)licenseInfo.SubscriptionPeriod);
					
					subscriptionInfo.ExpirationTime = tmpExpDate;
				}
				else
				{
					subscriptionInfo.ExpirationTime = null;
				}
				// The subscription is saved before the counter is incremented. If the counter
				// update fails, the subscription stays and the exception is turned into a failed
				// result.
				await SubscriptionsStore.AddAuthnMethodSubscriptionAsync(user, subscriptionInfo);

				TLicense license = LicenseStore.FindById(licenseInfo.SerialNumber);
				// A null counter counts as zero, so the first activation sets it to 1.
				license.Counter = (license.Counter ?? 0) + 1;
				await LicenseStore.UpdateAsync(license);

				if(licenseInfo.LicenseType == LicenseType.Subscription)
				{
					await NotifyLicenseEventAsync(
							EventTypeEnum.SubscriptionLicenseActivation,
							user, 
							license.SerialNumber, 
							additionalMessageParams: new Dictionary<string, object>
							{
								["LicenseExpirationTime"] = subscriptionInfo.ExpirationTime,
								["LicenseSubscriptionPeriod"] = licenseInfo.SubscriptionPeriod,
								["LicenseActivationType"] = "new"
							});
				}
				
				return IdentityResult.Success;
			}
			catch(Exception ex)
			{
				return IdentityResult.Failed(ex.Message);
			}
		}
		
		private async Task<IdentityResult> UpdateAuthnMethodLicenseInternalAsync(TUser user, 
			AuthnMethodSubscriptionInfo subscriptionInfo, 
			LicenseIdentityMethodTypes methodType,
			bool skipAssignedMethodCheck = false)
		{
			try
			{
				if(!skipAssignedMethodCheck)
				{
					IList<UserAuthnMethodInfo> userMethods = await UserManager.GetAuthnMethodsAsync(user);
					UserAuthnMethodInfo subscriptionMethod = userMethods.FirstOrDefault(uam => uam.Method.Id == subscriptionInfo.Method.Id);
					if(subscriptionMethod == null)
					{
						return IdentityResult.Failed("Обновление подписки на лицензию отменено: метод аутентификации отключён.");
					}
				}
				
				int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, methodType);

				// A new license is always chosen, which may be the same one as before. This is how
				// a renewal can move the user to a better license that has free slots.
				IdentityResult findResult = FindFreeAuthnMethodLicenseForNewUser(licenseGroupId, methodType, out IdentityLicenseInfo newLicenseInfo);
				if(!findResult.Succeeded)
				{
					return IdentityResult.Failed("Не удалось обновить подписку на лицензию.\n" + findResult.Errors.First());
				}

				IdentityLicenseInfo oldLicenseInfo = LicensesDescriptions.FirstOrDefault(l => l.SerialNumber.Equals(subscriptionInfo.LicenseSerial, StringComparison.InvariantCultureIgnoreCase));
				
				string newLicenseSerial = newLicenseInfo.SerialNumber;
				DateTime? newLicenseExpirationTime = newLicenseInfo.LicenseType == LicenseType.Subscription
					? (DateTime?)DateTime.Now.AddMonths((int)newLicenseInfo.SubscriptionPeriod)
					: null;
				
				try
				{
					await SubscriptionsStore.UpdateAuthnMethodSubscriptionAsync(
						user,
						subscriptionInfo,
						newLicenseSerial,
						newLicenseExpirationTime);

					TLicense newLicense = LicenseStore.FindById(newLicenseInfo.SerialNumber);
					newLicense.Counter = (newLicense.Counter ?? 0) + 1;
					await LicenseStore.UpdateAsync(newLicense);

					// The old counter goes down only for non-subscription licenses and never below
					// zero. Subscription licenses keep their count when a user renews or moves
					// away.
					if(oldLicenseInfo != null && oldLicenseInfo.LicenseType != LicenseType.Subscription)
					{
						TLicense oldLicense = LicenseStore.FindById(subscriptionInfo.LicenseSerial);
						if(oldLicense != null && oldLicense.Counter.HasValue && oldLicense.Counter.Value > 0)
						{
							oldLicense.Counter = oldLicense.Counter - 1;
							await LicenseStore.UpdateAsync(oldLicense);
						}
					}
			
					if(newLicenseInfo.LicenseType == LicenseType.Subscription)
					{
						await NotifyLicenseEventAsync(
								EventTypeEnum.SubscriptionLicenseActivation,
								user, 
								newLicense.SerialNumber, 
								additionalMessageParams: new Dictionary<string, object>
								{
									["LicenseExpirationTime"] = subscriptionInfo.ExpirationTime,
									["LicenseSubscriptionPeriod"] = newLicenseInfo.SubscriptionPeriod.ToString(),
									["LicenseActivationType"] = "update"
								});
					}
				}
				catch(System.Data.DBConcurrencyException)
				{
				}

				return IdentityResult.Success;
			}
			catch(Exception e)
			{
				return IdentityResult.Failed(e.Message);
			}
		}
		
		private async Task<IdentityResult> DeactivateAuthnMethodLicenseInternalAsync(TUser user, LicenseIdentityMethodTypes methodType, TAuthnMethod authnMethod)
		{
			try
			{
				IList<AuthnMethodSubscriptionInfo> subscriptions = await SubscriptionsStore.GetAuthnMethodsSubscriptionsAsync(user, authnMethod);
				// A user with no subscription counts as already deactivated.
				if(!subscriptions.Any())
				{
					return IdentityResult.Success;
				}
				
				AuthnMethodSubscriptionInfo subscriptionInfo = subscriptions.First();
				IdentityLicenseInfo licenseInfo = LicensesDescriptions.FirstOrDefault(l => l.SerialNumber.Equals(subscriptionInfo.LicenseSerial, StringComparison.InvariantCultureIgnoreCase));
				if(licenseInfo == null)
				{
					return IdentityResult.Success;
				}
				
				// Subscription licenses keep both their subscription and their count when the
				// method is deactivated, so the paid term stays on record.
				if(licenseInfo.LicenseType != LicenseType.Subscription)
				{
					TLicense license = LicenseStore.FindById(subscriptionInfo.LicenseSerial);
					if(license != null && license.Counter.HasValue && license.Counter.Value > 0)
					{
						license.Counter = license.Counter - 1;
						await LicenseStore.UpdateAsync(license);
					}
				
					await SubscriptionsStore.RemoveAuthnMethodSubscriptionAsync(user, subscriptionInfo);
				}

				return IdentityResult.Success;
			}
			catch(Exception e)
			{
				return IdentityResult.Failed(e.Message);
			}
		}
		
		/// <summary>
		///     Ищет лицензию №1 выданную пользователю и действительную для пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <returns>Найденная лицензия., если таковая существует. Иначе - <see langword="null" />.</returns>
		public async Task<IdentityLicenseInfo> TryGetUserMyDssAdvancedLicenseAsync(TUser user)
		{
			IList<AuthnMethodSubscriptionInfo> userSubscriptions = await SubscriptionsStore.GetAuthnMethodsSubscriptionsAsync(user, null);
			IList<UserAuthnMethodInfo> userMethods = await UserManager.GetAuthnMethodsAsync(user);

			// MyDss is checked before Mobile. A subscription counts only when it is valid, its
			// method is still assigned to the user, and its license also covers the sign server.
			AuthnMethodSubscriptionInfo myDssAuthSubscription = userSubscriptions.FirstOrDefault(x => x.Method.Type == MethodTypes.MyDss);
			if(myDssAuthSubscription != null)
			{
				IdentityResult isSubscValid = IsSubscriptionValid(myDssAuthSubscription);
				if(isSubscValid.Succeeded)
				{
					if(userMethods.Any(x => x.Method.Type == MethodTypes.MyDss))
					{
						IdentityLicenseInfo licenseInfo = LicensesDescriptions.FirstOrDefault(x => x.SerialNumber == myDssAuthSubscription.LicenseSerial);
						if(licenseInfo != null && licenseInfo.SignServerAlsoLicensed)
						{
							return licenseInfo;
						}
					}
				}
			}

			AuthnMethodSubscriptionInfo mobileAuthSubscription = userSubscriptions.FirstOrDefault(x => x.Method.Type == MethodTypes.Mobile);
			if(mobileAuthSubscription != null)
			{
				IdentityResult isSubscValid = IsSubscriptionValid(mobileAuthSubscription);
				if(isSubscValid.Succeeded)
				{
					if(userMethods.Any(x => x.Method.Type == MethodTypes.Mobile))
					{
						IdentityLicenseInfo licenseInfo = LicensesDescriptions.FirstOrDefault(x => x.SerialNumber == mobileAuthSubscription.LicenseSerial);
						if(licenseInfo != null && licenseInfo.SignServerAlsoLicensed)
						{
							return licenseInfo;
						}
					}
				}
			}

			return null;
		}
		
		/// <summary>
		///     Проверяет, что подписка на лицензию есть и имеет актуальный статус.
		///     Кроме этого, анализируется время обновления лицензии и возможность обновить её в реальном времени.
		///     Под актуальностью понимается время окончания и статус лицензии.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		public async Task<IdentityResult> IsMethodSubscriptionValidAsync(TUser user, TAuthnMethod authnMethod)
		{
			IList<AuthnMethodSubscriptionInfo> subscriptionInfos = await SubscriptionsStore.GetAuthnMethodsSubscriptionsAsync(user, authnMethod);
			if(CommonUtil.IsNullOrEmpty(subscriptionInfos))
			{
				return IdentityResult.Failed("Подписка на лицензию не найдена.");
			}

			return IsSubscriptionValid(subscriptionInfos.First());
		}

		/// <summary>
		///     Проверяет, что подписка на лицензию есть и имеет актуальный статус.
		///     Кроме этого, анализируется время обновления лицензии и возможность обновить её в реальном времени.
		///     Под актуальностью понимается время окончания и статус лицензии.
		/// </summary>
		/// <param name="subscriptionInfo">Существующая подписка пользователя на метод аутентификации.</param>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		public IdentityResult IsSubscriptionValid(AuthnMethodSubscriptionInfo subscriptionInfo)
		{
			// Expiry is checked first, so an expired subscription fails even if its license is
			// valid.
			if(subscriptionInfo.IsOutOfDate)
			{
				return IdentityResult.Failed("Срок действия подписки на лицензию истек.");
			}

			return IsAssignedLicenseValid(subscriptionInfo.LicenseSerial);
		}

		public IdentityResult IsAssignedLicenseValid(string serialNumber)
		{
			// Serials are matched case-insensitively here, unlike the exact matches used in some
			// other lookups.
			IdentityLicenseInfo currentLicenseInfo = LicensesDescriptions.FirstOrDefault(l => l.SerialNumber.Equals(serialNumber, StringComparison.InvariantCultureIgnoreCase));
			if(currentLicenseInfo == null)
			{
				return IdentityResult.Failed($"Лицензия с серийным номером {serialNumber} не найдена.");
			}
			
			if(!currentLicenseInfo.IsVerifiedState)
			{
				return IdentityResult.Failed($"Лицензия из группы {currentLicenseInfo.LicenseGroupId} невалидна. " +
					$"Статус лицензии: {currentLicenseInfo.State}. " +
					"Лицензия может быть обновлена автоматически или при " +
					"следующем взаимодействии пользователя, требующем лицензию.");
			}

			return IdentityResult.Success;
		}
		
		/// <summary>
		///     Проверяет, что заданная лицензия соответствует заданному типу метода и есть хоть одна свободная лицензия на Методы.
		/// </summary>
		public bool IsAnyRequiredLicenseForAuthnMethodAvailable(int userGroupId, TAuthnMethod userAuthnMethod, out IdentityLicenseInfo licenseInfo)
		{
			switch(userAuthnMethod.Type)
			{
				case MethodTypes.MyDss:
					// Если в группе пользователей есть лицензии myDSS, то они должны использоваться первыми.
					// Затем мы проверяем лицензии на мобильные устройства.
					int? myDssLicenseGroupId = GetUserGroupLicenseGroupId(userGroupId, LicenseIdentityMethodTypes.MyDss);
					if(FindFreeAuthnMethodLicenseForNewUser(myDssLicenseGroupId, LicenseIdentityMethodTypes.MyDss, out licenseInfo).Succeeded)
					{
						return true;
					}

					int? fallbackMobileLicenseGroupId = GetUserGroupLicenseGroupId(userGroupId, LicenseIdentityMethodTypes.Mobile);
					return FindFreeAuthnMethodLicenseForNewUser(fallbackMobileLicenseGroupId, LicenseIdentityMethodTypes.Mobile, out licenseInfo).Succeeded;
				case MethodTypes.Mobile:
					int? mobileLicenseGroupId = GetUserGroupLicenseGroupId(userGroupId, LicenseIdentityMethodTypes.Mobile);
					return FindFreeAuthnMethodLicenseForNewUser(mobileLicenseGroupId, LicenseIdentityMethodTypes.Mobile, out licenseInfo).Succeeded;
			}

			// Methods that need no license always count as available, with no license returned.
			licenseInfo = null;
			return true;
		}
		
		/// <summary>
		///     Ищет лицензию для нового пользователя.
		///     Лицензии перебираются в порядке убывания доступных нештатных ситуаций.
		/// </summary>
		/// <param name="licenseGroupId">Группа лицензий, к которой принадлежит пользователь.</param>
		/// <param name="methodType">Тип лицензии для аутентификатора.</param>
		/// <param name="licenseInfo">Найденная лицензия.</param>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		private IdentityResult FindFreeAuthnMethodLicenseForNewUser(int? licenseGroupId, LicenseIdentityMethodTypes methodType, out IdentityLicenseInfo licenseInfo)
		{
			if(!licenseGroupId.HasValue)
			{
				licenseInfo = null;
				return IdentityResult.Failed($"Не найдено ни одной лицензии на [{methodType}] в группе лицензий пользователя." + DebugPrintLicenseDescriptions(LicensesDescriptions));
			}

			// Sorting by remaining incidents puts licenses with unlimited users first and licenses
			// with no incidents left last.
			List<IdentityLicenseInfo> licenses = LicenseManager<TUser, TAuthnMethod, TLicense, TAuthnToken, TIdentityPolicy>.SortLicenseByIncidents(LicensesDescriptions
					.Where(l => l.IdentityMethodType == methodType && l.LicenseGroupId == licenseGroupId && l.IsVerifiedState))
					.ToList();
			
			if(licenses.Count == 0)
			{
				licenseInfo = null;
				return IdentityResult.Failed($"Не найдено ни одной [{LicenseState.Valid}] лицензии на [{methodType}] в группе лицензий [{licenseGroupId}]." + DebugPrintLicenseDescriptions(LicensesDescriptions));
			}

			// Base license types are preferred over Subscription licenses; within each, the
			// incident order above decides.
			IdentityLicenseInfo baseLicense = licenses.FirstOrDefault(l => (l.LicenseType == LicenseType.Demo
					|| l.LicenseType == LicenseType.TrialBySerial
					|| l.LicenseType == LicenseType.Permanent
					|| l.LicenseType == LicenseType.TimeLimited)
				&& HasFreeLicenseForNewUser(l));
			if(baseLicense != null)
			{
				licenseInfo = baseLicense;
				return IdentityResult.Success;
			}

			// поиск лицензии на подписку в последнюю очередь, т.к. это расширенная, дополнительная лицензия.
			IdentityLicenseInfo subscriptionLicense = licenses.FirstOrDefault(l => l.LicenseType == LicenseType.Subscription && HasFreeLicenseForNewUser(l));
			if(subscriptionLicense == null)
			{
				licenseInfo = null;
				return IdentityResult.Failed($"Подходящая свободная лицензия на [{methodType}] не найдена в группе лицензий [{licenseGroupId}]." + DebugPrintLicenseDescriptions(LicensesDescriptions));
			}
			
			licenseInfo = subscriptionLicense;
			return IdentityResult.Success;
		}
		
		private string DebugPrintLicenseDescriptions(IEnumerable<IdentityLicenseInfo> licenses)
		{
			// The debug text is always empty, so the error messages that append it carry no
			// license details.
			return string.Empty;
		}

		/// <summary>
		///     Проверяет, что для заданного пользователя будет доступна новая нештатная ситуация при успешном прохождении фактора аутентификации.
		///     Позволяет проверить возможность ИС, не тратя её.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		/// <returns>
		///     Результат выполнения операции: если True, то лицензия доступна и назначена пользователю. Иначе - False.
		///     <see cref="Microsoft.AspNet.Identity.IdentityResult.Errors"/> содержит информацию об ошибке.
		/// </returns>
		public async Task<IdentityResult> CheckNewIncidentAvailableAsync(TUser user, TAuthnMethod authnMethod)
		{
			(IdentityResult Result, IdentityLicenseInfo LicenseInfo) = await GetNewIncidentAvailableAsync(user, authnMethod, false);
			return Result;
		}

		/// <summary>
		///     Возвращает новую нештатную ситуацию для при успешном прохождении фактора аутентификации.
		///     Позволяет проверить возможность ИС, не тратя её.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		/// <param name="allowOverflow">Возможность выделить новую лицензию без проверки количества ИС.</param>
		/// <returns>
		///     Результат выполнения операции и полученная лицензия для ИС.
		/// </returns>
		public async Task<(IdentityResult Result, IdentityLicenseInfo LicenseInfo)> GetNewIncidentAvailableAsync(TUser user, TAuthnMethod authnMethod, bool allowOverflow)
		{
			LicenseIdentityMethodTypes methodType;
			switch(authnMethod.Type)
			{
				case MethodTypes.Mobile:
					methodType = LicenseIdentityMethodTypes.Mobile;
					break;
				
				case MethodTypes.MyDss:
					int? myDssLicenseGroupId = await GetUserLicenseGroupIdAsync(user, LicenseIdentityMethodTypes.MyDss);
					methodType = myDssLicenseGroupId == null ? LicenseIdentityMethodTypes.Mobile : LicenseIdentityMethodTypes.MyDss;
					break;
				
				default:
					string message = "Неизвестный тип лицензии пользователя (CheckNewIncidentAvailable)." + DebugPrintLicenseDescriptions(LicensesDescriptions);
					return (IdentityResult.Failed(message), null);
			}
			
			int? licenseGroupId = await GetUserLicenseGroupIdAsync(user, methodType);
			if(!licenseGroupId.HasValue)
			{
				string message = $"Не найдено ни одной лицензии на [{methodType}] в группе лицензий пользователя." + DebugPrintLicenseDescriptions(LicensesDescriptions);
				return (IdentityResult.Failed(message), null);
			}
			
			IEnumerable<IdentityLicenseInfo> licenses = LicensesDescriptions.Where(l => l.IdentityMethodType == methodType
				&& l.LicenseGroupId == licenseGroupId
				&& l.IsVerifiedState)
					.ToList();

			if (!licenses.Any())
			{
				string message = $"Не найдено ни одной [{LicenseState.Valid}] лицензии на [{methodType}] в группе лицензий [{licenseGroupId}] (CheckNewIncidentAvailable)." + DebugPrintLicenseDescriptions(LicensesDescriptions);
				return (IdentityResult.Failed(message), null);
			}

			// A license with unlimited users is returned before incidents are counted at all.
			IdentityLicenseInfo unlimitedLicense = licenses.FirstOrDefault(l => l.IsUsersNumberUnlimited);
			if(unlimitedLicense != null)
			{
				return (IdentityResult.Success, unlimitedLicense);
			}

			licenses = SortLicenseByIncidents(licenses);

			// The limit is compared as a fractional value here. For example, with a limit of 2.5,
			// a counter of 2 still passes, while IncrementIncidentsCountAsync rounds the limit
			// down to 2.
			IdentityLicenseInfo availableLicense = licenses.FirstOrDefault(l =>  l.IncidentsCounter < l.GetMaxAvailableIncidentsCount());
			if(availableLicense != null)
			{
				return (IdentityResult.Success, availableLicense);
			}

			if(!allowOverflow)
			{
				string message = $"Превышено допустимое количество нештатных ситуаций (CheckNewIncidentAvailable). Обратитесь к администратору." 
					+ DebugPrintLicenseDescriptions(LicensesDescriptions);
				return (IdentityResult.Failed(message), null);
			}

			// With overflow allowed, the first license in the sort order is returned even when it
			// has no incidents left.
			return (IdentityResult.Success, licenses.First());
		}

		/// <summary>
		///     Проверяет, что для заданного пользователя будет доступна новая нештатная ситуация при успешном прохождении фактора аутентификации.
		///     Вызов метода распределяет каждое отдельное обращение к пользователю по лицензиям, что подходит для формата онлайн.
		///     Если при вызове было превышено количество ИС, то в группе лицензий будет найдена возможность перераспределения ИС.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="authnMethod">Метод аутентификации пользователя.</param>
		/// <param name="licenseIncidentReason">Причина ИС (<see cref="DSSMessage.LICENSE_INCIDENT_REASON" />).</param>
		/// <remarks>Потребление нештатных ситуаций фиксируется в лицензии.</remarks>
		public async Task IncrementIncidentsCountAsync(TUser user, TAuthnMethod authnMethod, string licenseIncidentReason, bool skipSubscription = false, bool skipStandard = false)
		{
			IdentityLicenseInfo currentLicenseDescription = null;

			var userSubscriptions = await SubscriptionsStore.GetAuthnMethodsSubscriptionsAsync(user, authnMethod);
			if(userSubscriptions.Any())
			{
				// Only the first subscription decides which license the incident goes to and
				// whether the skip flags apply.
				if(!string.IsNullOrEmpty(userSubscriptions.First().LicenseSerial))
				{
					string licenseSerial = userSubscriptions.First().LicenseSerial;
					currentLicenseDescription = LicensesDescriptions.FirstOrDefault(ld => ld.SerialNumber == licenseSerial);
					if(currentLicenseDescription != null)
					{
						if(skipSubscription && currentLicenseDescription.LicenseType == LicenseType.Subscription)
						{
							return;
						}

						if(skipStandard && currentLicenseDescription.LicenseType != LicenseType.Subscription)
						{
							return;
						}
					}
				}
			}

			IdentityLicenseInfo licenseDescription = null;

			if(currentLicenseDescription != null)
			{
				// The limit is rounded down; for example, a limit of 3.9 allows counter values 0
				// to 2, that is 3 incidents.
				int maxNewIncidents = (int)System.Math.Floor(currentLicenseDescription.GetMaxAvailableIncidentsCount());
				if(currentLicenseDescription.IncidentsCounter < maxNewIncidents)
				{
					licenseDescription = currentLicenseDescription;
				}
			}

			if(licenseDescription == null)
			{
				(IdentityResult Result, IdentityLicenseInfo LicenseInfo) = await GetNewIncidentAvailableAsync(user, authnMethod, true);
				if(!Result.Succeeded)
				{
					return;
				}

				licenseDescription = LicenseInfo;
			}

			// Only the cached description is incremented, and nothing is written to the store, so
			// clearing the cache loses the count.
			licenseDescription.IncidentsCounter++;
			await NotifyLicenseEventAsync(EventTypeEnum.LicenseActivationByIncident, user, licenseDescription.SerialNumber, currentLicenseDescription?.SerialNumber, new Dictionary<string, object>
			{
				["LicenseIncidentReason"] = licenseIncidentReason,
			});
		}
		
		/// <summary>
		///     Сортирует лицензии по доступным ИС, у бесконечно доступных поднимает вверх списка.
		/// </summary>
		private static IEnumerable<IdentityLicenseInfo> SortLicenseByIncidents(IEnumerable<IdentityLicenseInfo> licenses)
		{
			return licenses.OrderByDescending(license =>
			{
				if(license.IsUsersNumberUnlimited)
				{
					// Licenses with unlimited users sort above every counted license.
					return int.MaxValue;
				}

				int maxIncidentsAvailable = (int)license.GetMaxAvailableIncidentsCount();
				
				if(license.IncidentsCounter >= maxIncidentsAvailable)
				{
					// Used-up licenses get -1 so that they sort below any license with room left,
					// including one with exactly 0 left.
					return -1;
				}

				return maxIncidentsAvailable - license.IncidentsCounter;
			});
		}

		private DSSMessage CreateIdentityMessage(IIdentity actor, IIdentity delegated, EventTypeEnum eventType)
		{
			// The actor is used before it is checked for null, so the null check below only
			// applies if GetEffectiveAddresseeId accepts a null actor.
			var message = new DSSMessage(actor.GetEffectiveAddresseeId(), eventType);
			if(actor == null)
			{
				return message;
			}

			message.Set("Login", actor.GetUserName());
			message.Set("UserID", actor.GetUserId());
			message.Set("Realm", actor.GetIssuerName());
			message.Set("Role", actor.GetDssRole());

			if(delegated != null)
			{
				string delegatedUid = delegated.GetUid();
				if(!string.IsNullOrEmpty(delegatedUid))
				{
					message.Set("DelegatedGlobalUid", delegatedUid);
				}

				string delegatedUserId = delegated.GetUserId();
				if(!string.IsNullOrEmpty(delegatedUserId))
				{
					message.Set("DelegatedUserID", delegatedUserId);
				}

				string delegatedUserLogin = delegated.GetUserName();
				if(!string.IsNullOrEmpty(delegatedUserLogin))
				{
					message.Set("DelegateUserLogin", delegatedUserLogin);
				}
			}

			string sessionId = actor.GetTokenId();
			if(!string.IsNullOrEmpty(sessionId))
			{
				message.Set("AccessTokenID", sessionId);
			}

			return message;
		}

		private async Task NotifyLicenseEventAsync(EventTypeEnum eventType, TUser user, string licenseSerial, string licenseeLicenseSerial = null, Dictionary<string, object> additionalMessageParams = null)
		{
			try
			{
				var claimsIdentity = await UserManager.CreateIdentityAsync(user, DefaultAuthenticationTypes.ApplicationCookie);
				// The message is created with type Unknown, and the real type is set only after
				// the parameters are filled in.
				var message = new DSSMessage(EventTypeEnum.Unknown);
				message.Parameters.Add("Login", claimsIdentity.Name);
				message.Parameters.Add("Role", claimsIdentity.GetDssRole());
				message.Parameters.Add("UserID", claimsIdentity.GetUserId());
				message.Parameters.Add("Realm", claimsIdentity.GetDssIssuerName());
				message.Parameters.Add("LicenseSerial", licenseSerial);
				// An empty string is stored when there is no licensee serial, so the key is always
				// present.
				message.Parameters.Add("LicenseeLicenseSerial", licenseeLicenseSerial ?? string.Empty);

				if(!CommonUtil.IsNullOrEmpty(additionalMessageParams))
				{
					foreach(KeyValuePair<string, object> p in additionalMessageParams)
					{
						// Extra parameters overwrite the standard ones when their keys match.
						message.Parameters.AddOrUpdate(p.Key, p.Value);
					}
				}
			
				message.Type = eventType;

				NotificationManаger.Notify(message, true);
			}
			catch
			{
				/* exception ignored */
			}
		}
		
		/// <summary>
		///     Получает идентификатор группы лицензий пользователя.
		/// </summary>
		/// <param name="identity">Субъект.</param>
		/// <param name="licenseMethodType">
		///     Тип лицензии. Если для полученной группы лицензий нет активных лицензий <paramref name="licenseMethodType" />,
		///     то метод вернет <c>null</c>.
		///     Лицензия считается активной, если она действительная, не истекшая и проверенная.
		/// </param>
		/// <returns>Идентиффиатор группы лицензий.</returns>
		public async Task<int?> GetSubjectIdentityLicenseGroupIdAsync(IIdentity identity, LicenseIdentityMethodTypes licenseMethodType)
		{
			IList<UserGroupInfo> userGroup = await UserManager.GetGroupsAsync(identity.GetUserId());
			if(CommonUtil.IsNullOrEmpty(userGroup))
			{
				throw new InvalidOperationException($"Пользователь с идентификатором [{identity.GetUserId()}] не состоит ни в одной группе.");
			}
					
			// Only the user's first group is used, so which license group applies depends on the
			// order the store returns groups in.
			int groupId = userGroup.First().Group.Id;
			return GetUserGroupLicenseGroupId(groupId, licenseMethodType);
		}

		/// <summary>
		///     Получает идентификатор группы лицензий пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="licenseMethodType">
		///     Тип лицензии. Если для полученной группы лицензий нет активных лицензий <paramref name="licenseMethodType" />,
		///     то метод вернет <c>null</c>.
		///     Лицензия считается активной, если она действительная, не истекшая и проверенная.
		/// </param>
		/// <returns>Идентиффиатор группы лицензий.</returns>
		public async Task<int?> GetUserLicenseGroupIdAsync(TUser user, LicenseIdentityMethodTypes licenseMethodType)
		{
			IList<UserGroupInfo> userGroup = await UserManager.GetGroupsAsync(user.Id);
			if(CommonUtil.IsNullOrEmpty(userGroup))
			{
				throw new InvalidOperationException($"Пользователь с идентификатором [{user.Id}] не состоит ни в одной группе.");
			}

			int groupId = userGroup.First().Group.Id;
			return GetUserGroupLicenseGroupId(groupId, licenseMethodType);
		}

		public int? GetUserGroupLicenseGroupId(int groupId, LicenseIdentityMethodTypes licenseMethodType)
		{
			// The first license group that lists the user group is used; CreateLicenseGroupAsync
			// and UpdateLicenseGroupAsync keep this to at most one.
			int? licenseGroupId = LicenseGroups.FirstOrDefault(lg => lg.LicenseeGroups.Contains(groupId))?.Id;
			if(!licenseGroupId.HasValue)
			{
				return null;
			}
			
			// Any description counts here, including replaced or unverified ones, so a non-null
			// result does not mean a usable license exists.
			if(!LicensesDescriptions.Any(l => l.IdentityMethodType == licenseMethodType && l.LicenseGroupId == licenseGroupId.Value))
			{
				return null;
			}

			return licenseGroupId.Value;
		}
	}
}
