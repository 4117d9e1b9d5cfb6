namespace NortaVio.DSS.Identity.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Manages OpenId Connect scopes.
    /// </summary>
    /// <typeparam name="TScope">The type encapsulating an OIDC scope.</typeparam>
    public class ScopeManager<TScope> where TScope : class, IScope
    {
        private readonly IScopeStore<TScope> scopeStore;

        /// <summary>
        /// Создает новый экземпляр <see cref="ScopeManager{TScope}"/>.
        /// </summary>
        /// <param name="scopeStore">Объект <see cref="IScopeStore{TScope}" /> используется при работе с областями. Не может быть <c>null</c>.</param>
        public ScopeManager(IScopeStore<TScope> scopeStore)
        {
            // The store is required; every member forwards to it without any further null check.
            this.scopeStore = scopeStore ?? throw new ArgumentNullException(nameof(scopeStore));
        }

        /// <summary>
        /// Gets the scopes.
        /// </summary>
        /// <value>
        /// The scopes.
        /// </value>
        public virtual IEnumerable<TScope> GetScopes()
        {
            // Returns whatever the store exposes, with no copy, so enumeration follows the store's
            // own behaviour.
            return this.scopeStore.Scopes;
        }

        /// <summary>
        /// Finds a scope by name.
        /// </summary>
        /// <param name="name">The name of the scope.</param>
        /// <returns>An instance of a scope.</returns>
        public virtual TScope FindByName(string name)
        {
            // A missing name is passed straight to the store; what comes back for an unknown or
            // null name is up to the store.
            return this.scopeStore.FindByName(name);
        }

        /// <summary>
        /// Finds a scope by name.
        /// </summary>
        /// <param name="name">The name of the scope.</param>
        /// <returns>An instance of a scope.</returns>
        public virtual async Task<TScope> FindByNameAsync(string name)
        {
            return await this.scopeStore.FindByNameAsync(name);
        }

        /// <summary>
        /// Creates a new scope.
        /// </summary>
        /// <param name="scope">The instance of a scope to be stored.</param>
        /// <returns>The asynchronous operation.</returns>
        public virtual async Task CreateAsync(TScope scope)
        {
            // Duplicate names are rejected by looking the name up first, so a null scope fails
            // here with a NullReferenceException before the store is reached. The check and the
            // insert are two separate store calls, so a concurrent create of the same name can
            // slip between them.
            if (await this.scopeStore.FindByNameAsync(scope.Name) != null)
            {
                throw new InvalidOperationException("Область использования маркера безопасности уже существует.");
            }

            await this.scopeStore.CreateAsync(scope);
        }

        /// <summary>
        /// Updates a scope.
        /// </summary>
        /// <param name="scope">The instance of a scope to be stored.</param>
        public virtual void Update(TScope scope)
        {
            // Update and delete do no existence or duplicate-name check, so renaming a scope to a
            // taken name is not rejected here.
            this.scopeStore.Update(scope);
        }

        /// <summary>
        /// Updates a scope.
        /// </summary>
        /// <param name="scope">The instance of a scope to be stored.</param>
        /// <returns>The asynchronous operation.</returns>
        public virtual async Task UpdateAsync(TScope scope)
        {
            await this.scopeStore.UpdateAsync(scope);
        }

        /// <summary>
        /// Creates a new scope.
        /// </summary>
        /// <param name="scope">The instance of a scope to be stored.</param>
        public virtual void Create(TScope scope)
        {
            // Same duplicate-name rule as CreateAsync, made through the synchronous store calls;
            // the lookup and the insert are still two steps.
            if (this.scopeStore.FindByName(scope.Name) != null)
            {
                throw new InvalidOperationException("Область использования маркера безопасности уже существует.");
            }
            
            this.scopeStore.Create(scope);
        }

        /// <summary>
        /// Удаляет область создания маркера безопаности.
        /// </summary>
        /// <param name="scope">Объект представляющий область создания маркера безопасности.</param>
        /// <returns>Асинхронная операция.</returns>
        public virtual async Task DeleteAsync(TScope scope)
        {
            await this.scopeStore.DeleteAsync(scope);
        }

        /// <summary>
        /// Deletes a scope.
        /// </summary>
        /// <param name="scope">The instance of a scope to delete.</param>
        public virtual void Delete(TScope scope)
        {
            this.scopeStore.Delete(scope);
        }
    }
}
