using System;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Store for myDSS systems. Lookups by display name and by id return null when nothing matches,
    /// as used by the manager.
    /// </summary>
    public interface IMyDssSystemStore<TMyDssSystem> : IDisposable
        where TMyDssSystem : class, IMyDssSystem
    {
        /// <summary>
        /// Gets a sequence of all myDSS systems.
        /// </summary>
        /// <value>
        /// A sequence of all myDSS systems.
        /// </value>
        IQueryable<TMyDssSystem> MyDssSystems { get; }

        /// <summary>
        /// Finds the myDSS system associated with the specified <paramref name="displayName" /> if any.
        /// </summary>
        /// <param name="displayName">The myDSS system DisplayName used to lookup a myDSS system.</param>
        /// <returns>
        /// The <see cref="Task" /> used to retrieve the myDSS system.
        /// </returns>
        Task<TMyDssSystem> FindByNameAsync(string displayName);

        /// <summary>
        /// Finds the myDSS system associated with the specified <paramref name="displayName" /> if any.
        /// </summary>
        /// <param name="displayName">The myDSS system DisplayName used to lookup a myDSS system.</param>
        /// <returns>
        /// The found myDSS system.
        /// </returns>
        TMyDssSystem FindByName(string displayName);

        /// <summary>
        /// Finds the myDSS system associated with the specified <paramref name="id" /> if any.
        /// </summary>
        /// <param name="id">The myDSS system ID used to lookup a myDSS system.</param>
        /// <returns>
        /// The found myDSS system.
        /// </returns>
        TMyDssSystem FindById(string id);

        /// <summary>
        /// Creates the specified <paramref name="myDssSystem" /> in the myDSS systems store.
        /// </summary>
        /// <param name="myDssSystem">The myDSS system to create.</param>
        /// <returns>
        /// The <see cref="Task" /> that represents the asynchronous operation.
        /// </returns>
        Task CreateAsync(TMyDssSystem myDssSystem);

        /// <summary>
        ///     Creates the specified myDSS system.
        /// </summary>
        /// <param name="myDssSystem">The <see cref="IMyDssSystem" /> to create.</param>
        void Create(TMyDssSystem myDssSystem);

        /// <summary>
        /// Deletes the specified <paramref name="myDssSystem" /> from the myDSS systems store.
        /// </summary>
        /// <param name="myDssSystem">The myDSS system to delete.</param>
        /// <returns>
        ///     The <see cref="Task" /> that represents the asynchronous operation.
        /// </returns>
        Task DeleteAsync(TMyDssSystem myDssSystem);

        /// <summary>
        /// Deletes the specified <paramref name="myDssSystem" /> from the myDSS systems store.
        /// </summary>
        /// <param name="myDssSystem">The myDSS system to delete.</param>
        void Delete(TMyDssSystem myDssSystem);

        /// <summary>
        /// Updates the specified <typeparamref name="TMyDssSystem" /> in the myDSS systems store.
        /// </summary>
        /// <param name="myDssSystem">The myDssSystem to update.</param>
        void Update(TMyDssSystem myDssSystem);

        /// <summary>
        /// Updates the specified <typeparamref name="TMyDssSystem" /> in the myDSS systems store.
        /// </summary>
        /// <param name="myDssSystem">The myDssSystem to update.</param>
        /// <returns>
        ///     The <see cref="Task" /> that represents the asynchronous operation.
        /// </returns>
        Task UpdateAsync(TMyDssSystem myDssSystem);
    }
}
