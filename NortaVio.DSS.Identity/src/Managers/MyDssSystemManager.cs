using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MyDssSystem = NortaVio.DSS.Common.UserManagementService.MyDssSystem;

namespace NortaVio.DSS.Identity.Managers
{
    /// <summary>
    /// Manages myDSS systems and caches their settings after the first read. Updates, creations and
    /// deletions made through this manager do not reset the caches, so the same instance keeps
    /// serving the old list.
    /// </summary>
    public class MyDssSystemManager<TMyDssSystem> where TMyDssSystem : class, IMyDssSystem
    {
        private readonly IMyDssSystemStore<TMyDssSystem> MyDssSystemStore;

        /// <summary>
        /// The deferred Select query, not a materialized list, so every enumeration builds new
        /// MyDssSystem objects and deserializes the parameters again.
        /// </summary>
        private IEnumerable<MyDssSystem> cache;
        /// <summary>
        /// Shares its objects with no other caller, because it is built from its own enumeration of
        /// cache.
        /// </summary>
        private List<MyDssSystem> cacheSafe;
        /// <summary>
        /// One lock guards both caches.
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// The only parameter keys that are passed to anonymous callers. Every other key, for
        /// example MyDssAddress, is removed from the safe list.
        /// </summary>
        private readonly List<string> myDssSystemSafeProperties = new List<string>
        {
            MyDssSystemPropertyName.KeySecondPartLength.ToString(),
            MyDssSystemPropertyName.KeyInfoDivideRequired.ToString(),
            MyDssSystemPropertyName.KeyInfoDivideByUserRequired.ToString(),
            MyDssSystemPropertyName.QrCodeDisplayFormat.ToString(),
            MyDssSystemPropertyName.MyDssSelfRegEnabled.ToString(),
            MyDssSystemPropertyName.SendQrCodeByEmailPermitted.ToString()
        };

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="myDssSystemStore"></param>
        public MyDssSystemManager(IMyDssSystemStore<TMyDssSystem> myDssSystemStore)
        {
            // The store is required; a null store fails here instead of on first use.
            MyDssSystemStore = myDssSystemStore ?? throw new ArgumentNullException(nameof(myDssSystemStore));
        }

        /// <summary>
        /// Доступные области использования маркера безопасности.
        /// </summary>
        public virtual IEnumerable<MyDssSystem> MyDssSystems
        {
            get
            {
                // Double-checked locking, so the store is queried only once per instance.
                if (cache == null)
                {
                    lock (syncRoot)
                    {
                        if (cache == null)
                        {
                            // A null Parameters value becomes an empty dictionary. Malformed JSON
                            // throws while the sequence is enumerated, not at this point.
                            cache = MyDssSystemStore.MyDssSystems.AsEnumerable().Select(x => new MyDssSystem
                            {
                                Id = x.Id,
                                DisplayName = x.DisplayName,
                                Parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(x.Parameters ?? "{}")
                            });
                        }
                    }
                }

                return cache;
            }
        }

        /// <summary>
        /// Доступные области использования маркера безопасности.
        /// Только безопасные для анонимного пользователя параметры.
        /// </summary>
        public virtual List<MyDssSystem> MyDssSystemsSafe
        {
            get
            {
                if (cacheSafe == null)
                {
                    lock (syncRoot)
                    {
                        if (cacheSafe == null)
                        {
                            // ToList builds new objects from the deferred query, so cutting their
                            // parameters here does not change what MyDssSystems returns.
                            var myDssSystems = MyDssSystems.ToList();
                            foreach (var system in myDssSystems)
                            {
                                // Filtering by key against the list; keys are compared by exact,
                                // case-sensitive match.
                                var safeProperties = system.Parameters
                                    .Where(x => myDssSystemSafeProperties.Contains(x.Key))
                                    .ToDictionary(y => y.Key, y => y.Value);
                                system.Parameters = safeProperties;
                            }

                            cacheSafe = myDssSystems;
                        }
                    }
                }

                return cacheSafe;
            }
        }

        /// <summary>
        ///     Ищет область использования маркера безопасности.
        /// </summary>
        /// <param name="name">Наименование.</param>
        /// <returns></returns>
        public virtual TMyDssSystem FindByName(string name)
        {
            return MyDssSystemStore.FindByName(name);
        }

        /// <summary>
        ///     Ищет область использования маркера безопасности.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <returns></returns>
        public virtual TMyDssSystem FindByID(string id)
        {
            return MyDssSystemStore.FindById(id);
        }

        /// <summary>
        ///     Ищет область использования маркера безопасности.
        /// </summary>
        /// <param name="displayName">Наименование.</param>
        /// <returns></returns>
        public virtual async Task<TMyDssSystem> FindByNameAsync(string displayName)
        {
            return await MyDssSystemStore.FindByNameAsync(displayName);
        }

        /// <summary>
        /// Получение адреса сервиса ответчика по внешнему идентификатору системы.
        /// </summary>
        /// <param name="systemId">Внешний идентификатор системы.</param>
        /// <returns>Адреса сервиса ответчика.</returns>
        public virtual string GetServiceUrlBySystemId(string systemId)
        {
            // Ids are compared without regard to case. If a system has a null Id, this call
            // throws.
            var system = MyDssSystems.FirstOrDefault(x => x.Id.Equals(systemId, StringComparison.InvariantCultureIgnoreCase));
            if (system == null)
            {
                return null;
            }

            // Returns null both for an unknown system and for a system without a MyDssAddress
            // parameter.
            var hasUrl = system.Parameters.TryGetValue("MyDssAddress", out var url);
            return hasUrl ? url : null;
        }

        /// <summary>
        ///     Создает область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для добавления.</param>
        public virtual async Task CreateAsync(TMyDssSystem myDssSystem)
        {
            //проверим, существует ли уже область с таким именем.
            var @existed = await MyDssSystemStore.FindByNameAsync(myDssSystem.DisplayName);
            // Display names must be unique. The check and the insert are not atomic, so two
            // concurrent creates can both pass.
            if (@existed != null)
            {
                throw new InvalidOperationException("Область использования маркера безопасности уже существует.");
            }

            await MyDssSystemStore.CreateAsync(myDssSystem);
        }

        /// <summary>
        ///     Обновляет область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для обновления.</param>
        public virtual void Update(TMyDssSystem myDssSystem)
        {
            MyDssSystemStore.Update(myDssSystem);
        }

        /// <summary>
        ///     Обновляет область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для обновления.</param>
        public virtual async Task UpdateAsync(TMyDssSystem myDssSystem)
        {
            await MyDssSystemStore.UpdateAsync(myDssSystem);
        }

        /// <summary>
        ///     Создает область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для добавления.</param>
        public virtual void Create(TMyDssSystem myDssSystem)
        {
            //проверим, существует ли уже область с таким именем.
            var @existed = MyDssSystemStore.FindByName(myDssSystem.DisplayName);
            if (@existed != null)
            {
                throw new InvalidOperationException("Область использования маркера безопасности уже существует.");
            }

            MyDssSystemStore.Create(myDssSystem);
        }

        /// <summary>
        ///     Удаляет область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для удаления.</param>
        public virtual async Task DeleteAsync(TMyDssSystem myDssSystem)
        {
            await MyDssSystemStore.DeleteAsync(myDssSystem);
        }

        /// <summary>
        ///     Удаляет область использования маркера безопасности.
        /// </summary>
        /// <param name="myDssSystem">Область для удаления.</param>
        public virtual void Delete(TMyDssSystem myDssSystem)
        {
            // Only the synchronous delete checks for null; DeleteAsync passes the value straight
            // to the store.
            if (myDssSystem == null)
            {
                throw new ArgumentNullException(nameof(myDssSystem));
            }

            MyDssSystemStore.Delete(myDssSystem);
        }
    }
}
