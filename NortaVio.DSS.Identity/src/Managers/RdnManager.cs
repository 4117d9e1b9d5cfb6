/*
 * Wraps a store of distinguished name components with null checks, validation on create only,
 * lookups by id and OID, and disposal of the store. The default validator receives this manager,
 * so any lookup it makes while a new component is checked goes through the same store. Update and
 * delete go straight to the store.
 */
namespace NortaVio.DSS.Identity.Managers
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNet.Identity;
    using NortaVio.DSS.Identity.Validators;

    /// <summary>
    /// Предоставляет API для работы с компонентами различительного имени (RDN).
    /// </summary>
    /// <typeparam name="TRdn">Тип компонента различительного имени.</typeparam>
    public class RdnManager<TRdn> : IDisposable where TRdn : class, IRelativeDistinguishedName
    {
        private bool disposed;
        private IIdentityValidator<TRdn> rdnValidator;

        public RdnManager(IRdnStore<TRdn> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            // The validator is created after Store is assigned and is given this manager, so it
            // can reach the store through the manager's lookup methods.
            rdnValidator = new RdnValidator<TRdn>(this);
        }

        /// <summary>
        /// Возвращает коллекцию компонентов имени.
        /// </summary>
        public virtual IQueryable<TRdn> Rdns => Store.Rdns;

        /// <summary>
        /// Проверка нового компонента перед созданием.
        /// </summary>
        public IIdentityValidator<TRdn> RdnValidator
        {
            get { return rdnValidator; }
            set { rdnValidator = value ?? throw new ArgumentNullException("value"); }
        }

        protected IRdnStore<TRdn> Store { get; private set; }

        /// <summary>
        /// Создает компонент имени, если он прошел проверку.
        /// </summary>
        public virtual async Task<IdentityResult> CreateAsync(TRdn rdn)
        {
            ThrowIfDisposed();
            if (rdn == null)
            {
                throw new ArgumentNullException(nameof(rdn));
            }

            // A failed result goes back with its errors and the store is not called.
            IdentityResult result = await RdnValidator.ValidateAsync(rdn);
            if (!result.Succeeded)
            {
                return result;
            }

            await Store.CreateAsync(rdn);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Обновляет компонент имени (проверка OID на уникальность не выполняется: он уже зарегистрирован).
        /// </summary>
        public virtual async Task<IdentityResult> UpdateAsync(TRdn rdn)
        {
            ThrowIfDisposed();
            if (rdn == null)
            {
                throw new ArgumentNullException(nameof(rdn));
            }

            // No validation runs here, so an update is stored even if the same values would fail
            // the checks done on create.
            await Store.UpdateAsync(rdn);
            return IdentityResult.Success;
        }

        /// <summary>
        /// Удаляет компонент имени.
        /// </summary>
        public virtual async Task<IdentityResult> DeleteAsync(TRdn rdn)
        {
            ThrowIfDisposed();
            if (rdn == null)
            {
                throw new ArgumentNullException(nameof(rdn));
            }

            await Store.DeleteAsync(rdn);
            return IdentityResult.Success;
        }

        public virtual Task<TRdn> FindByIdAsync(int id)
        {
            ThrowIfDisposed();
            return Store.FindByIdAsync(id);
        }

        /// <summary>
        /// The OID string is passed to the store as given; this method does not check its format.
        /// </summary>
        public virtual Task<TRdn> FindByOidAsync(string oid)
        {
            ThrowIfDisposed();
            return Store.FindByOidAsync(oid);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set even when disposing is false. The store is disposed only on the first
        /// explicit call, and later calls throw ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                Store.Dispose();
            }

            disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
