namespace NortaVio.DSS.Identity.Managers
{
    using Newtonsoft.Json;
    using System;
    using System.Linq;

    /// <summary>
    /// Manages token profile entities.
    /// </summary>
    /// <typeparam name="TTokenProfile">The type encapsulating a token profile.</typeparam>
    public class TokenProfileManager<TTokenProfile> : IDisposable where TTokenProfile : class, ITokenProfile, new()
    {
        private bool disposed;

        /// <summary>
        /// The store used to manage token profiles.
        /// </summary>
        /// <value>
        /// The store used to manage token profiles.
        /// </value>
        protected ITokenProfileStore<TTokenProfile> Store { get; private set; }

        /// <summary>
        /// Gets the token profiles as <see cref="IQueryable" /> collection.
        /// </summary>
        /// <value>
        /// The token profiles.
        /// </value>
        public IQueryable<Model.TokenProfile> TokenProfiles => this.Store.TokenProfiles.ToList()
            .Select(x => ConvertEntityToModel(x)).AsQueryable();

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenProfileManager{TTokenProfile}"/> class.
        /// </summary>
        /// <param name="store">The store used to create token profiles.</param>
        public TokenProfileManager(ITokenProfileStore<TTokenProfile> store)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }

            this.Store = store;
        }

        /// <summary>
        /// Добавление профиля токенов в систему.
        /// </summary>
        /// <param name="tokenProfile">Профиль токенов.</param>
        public virtual void Create(Model.TokenProfile tokenProfile)
        {
            this.ThrowIfDisposed();
            if (tokenProfile == null)
            {
                throw new ArgumentNullException(nameof(tokenProfile));
            }

            this.Store.Create(this.ConvertModelToEntity(tokenProfile));
        }

        /// <summary>
        /// Удаление профиля токенов.
        /// </summary>
        /// <param name="tokenProfile">Профиль токенов.</param>
        public virtual void Remove(Model.TokenProfile tokenProfile)
        {
            this.ThrowIfDisposed();
            if (tokenProfile == null)
            {
                throw new ArgumentNullException(nameof(tokenProfile));
            }

            // Removal looks the entity up again by Id rather than converting the model, so only
            // the Id of the passed model matters.
            TTokenProfile token = this.Store.FindById(tokenProfile.Id);

            // An unknown Id is reported as an argument error here, while FindById reports it as an
            // invalid operation.
            if (token == null)
            {
                throw new ArgumentException(string.Format("Партия карт с идентификатором {0} не найдена.", tokenProfile.Id));
            }

            this.Store.Remove(token);
        }

        /// <summary>
        /// Поиск по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор профиля токены.</param>
        /// <returns><see cref="Model.TokenProfile"/></returns>
        public virtual Model.TokenProfile FindById(int id)
        {
            this.ThrowIfDisposed();
            
            TTokenProfile token = this.Store.FindById(id);

            // FindById never returns null; an unknown Id always throws.
            if (token == null)
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.ErrMsgTokenProfileNotFoundById, id));
            }
            else
            {
                return ConvertEntityToModel(token);
            }
        }

        /// <summary>
        /// Возвращает колекцию профилей токенов.
        /// </summary>
        /// <returns>Колекция профилей токенов.</returns>
        public System.Collections.Generic.IEnumerable<Model.TokenProfile> GetAllTokenProfiles()
        {
            this.ThrowIfDisposed();
            return this.TokenProfiles.ToList();
        }

        /// <summary>
        /// Parameters are stored as one JSON string; a null Parameters dictionary is serialized as
        /// the JSON literal null.
        /// </summary>
        protected virtual TTokenProfile ConvertModelToEntity(Model.TokenProfile model)
        {
            TTokenProfile entity = new TTokenProfile();
            entity.Id = model.Id;
            entity.Model = model.Model;
            entity.Vendor = model.Vendor;
            entity.Parameters = JsonConvert.SerializeObject(model.Parameters);

            return entity;
        }

        protected virtual Model.TokenProfile ConvertEntityToModel(TTokenProfile entity)
        {
            Model.TokenProfile model = new Model.TokenProfile();
            model.Id = entity.Id;
            model.Model = entity.Model;
            model.Vendor = entity.Vendor;
            // A stored JSON null yields a null dictionary, which is skipped, so the model keeps
            // whatever Parameters the model constructor set up. Values are read as strings only,
            // so nested JSON objects in the column make deserialization throw.
            var parameters = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(entity.Parameters);
            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    // Add throws if the model already holds a key that also appears in the stored
                    // JSON.
                    model.Parameters.Add(param.Key, param.Value);
                }
            }

            return model;
        }

        /// <summary>
        /// Освобождает ресурсы, занятые менеджером.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Освобождает ресурсы, занятые менеджером.
        /// </summary>
        /// <param name="disposing">Вызов метода выполняется клиентом (<c>true</c>) или финализатором (<c>false</c>)?</param>
        protected virtual void Dispose(bool disposing)
        {
            // Unlike AuthnMethodManager, there is no guard against a repeated Dispose call here,
            // so each call disposes the store again.
            if (disposing && this.Store != null)
            {
                this.Store.Dispose();
            }

            // Set even when called with disposing false, so every later public call that checks it
            // throws ObjectDisposedException.
            this.disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }
    }
}
