namespace NortaVio.DSS.Identity.Managers
{
    using Microsoft.AspNet.Identity;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Предоставляет API для работы с методами аутентификации.
    /// </summary>
    /// <typeparam name="TAuthnMethod">Тип методы аутентификации.</typeparam>
    public class AuthnMethodManager<TAuthnMethod> : IDisposable where TAuthnMethod : class, IAuthenticationMethod
    {
        private bool disposed;

        /// <summary>
        /// The store is required and is owned by this manager: disposing the manager disposes the
        /// store.
        /// </summary>
        public AuthnMethodManager(IAuthnMethodStore<TAuthnMethod> store)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }

            Store = store;
        }

        /// <summary>
        /// Возвращает колекцию методов аутентификации.
        /// </summary>
        public virtual IQueryable<TAuthnMethod> AuthenticationMethods => this.Store.AuthnMethods;

        /// <summary>
        /// Возвращает доменный объект репозитория для взаимодействия с методами аутентификации.
        /// </summary>
        protected IAuthnMethodStore<TAuthnMethod> Store { get; private set; }

        /// <summary>
        /// Освобождает ресурсы, занятые менеджером.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Создает метод аутентификации.
        /// </summary>
        /// <param name="authnMethod">Метод аутентификации.</param>
        /// <returns>Асинхронная операция</returns>
        public virtual async Task<IdentityResult> CreateAsync(TAuthnMethod authnMethod)
        {
            this.ThrowIfDisposed();
            if (authnMethod == null)
            {
                throw new ArgumentNullException(nameof(authnMethod));
            }

            // Success is always returned once the store call completes; store failures surface as
            // exceptions, never as a failed IdentityResult. No duplicate check is made before
            // creating.
            await this.Store.CreateAsync(authnMethod);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Обновляет метод аутентификации.
        /// </summary>
        /// <param name="authnMethod">Метод аутентификации.</param>
        /// <returns>Асинхронная операция</returns>
        public virtual async Task<IdentityResult> UpdateAsync(TAuthnMethod authnMethod)
        {
            this.ThrowIfDisposed();

            if (authnMethod == null)
            {
                throw new ArgumentNullException(nameof(authnMethod));
            }

            // As with CreateAsync, the result is always Success and failures arrive only as
            // exceptions.
            await this.Store.UpdateAsync(authnMethod);

             return IdentityResult.Success;
        }

        /// <summary>
        /// Удаляет метод аутентификации.
        /// </summary>
        /// <param name="authnMethod">Метод аутентификации.</param>
        /// <returns>Асинхронная операция</returns>
        public virtual async Task<IdentityResult> DeleteAsync(TAuthnMethod authnMethod)
        {
            this.ThrowIfDisposed();

            if (authnMethod == null)
            {
                throw new ArgumentNullException(nameof(authnMethod));
            }

            // Deletion is forwarded without checking that the method exists; the result is still
            // Success.
            await this.Store.DeleteAsync(authnMethod);

            return IdentityResult.Success;
        }

        /// <summary>
        /// Ищет метод аутентификации по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор метода аутентификации.</param>
        /// <returns>Асинхронная операция.</returns>
        public virtual async Task<TAuthnMethod> FindByIdAsync(int id)
        {
            this.ThrowIfDisposed();

            // No check for an unknown Id; whatever the store returns for it, null included, is
            // passed back to the caller.
            return await this.Store.FindByIdAsync(id);
        }

        /// <summary>
        /// Ищет метод аутентификации по URI.
        /// </summary>
        /// <param name="authnMethodUri">URI метода аутентификации.</param>
        /// <returns>Объект представляющий метод аутентификации.</returns>
        public virtual async Task<TAuthnMethod> FindByUriAsync(string authnMethodUri)
        {
            this.ThrowIfDisposed();
            if (authnMethodUri == null)
            {
                throw new ArgumentNullException(nameof(authnMethodUri));
            }
                 
            // The URI is matched against the store's type lookup, so the URI and the method type
            // are the same value for lookup purposes.
            return await this.Store.FindByTypeAsync(authnMethodUri);
        }

        /// <summary>
        /// Ищет метод аутентификации по URI.
        /// </summary>
        /// <param name="authnMethodUri">URI метода аутентификации.</param>
        /// <returns>Объект представляющий метод аутентификации.</returns>
        public virtual TAuthnMethod FindByUri(string authnMethodUri)
        {
            this.ThrowIfDisposed();
            if (authnMethodUri == null)
            {
                throw new ArgumentNullException(nameof(authnMethodUri));
            }

            // Synchronous twin of FindByUriAsync, with the same null rule and the same type
            // lookup.
            return this.Store.FindByType(authnMethodUri);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag keeps the store from being disposed twice when Dispose is called
            // repeatedly.
            if (disposing && !this.disposed)
            {
                this.Store.Dispose();
            }

            // Set even when called with disposing false, so later calls that check it throw
            // ObjectDisposedException.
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
