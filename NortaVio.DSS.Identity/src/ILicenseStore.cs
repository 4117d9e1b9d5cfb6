using System;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity
{
    public interface ILicenseStore<TLicense> : IDisposable where TLicense : class, ILicense
    {
        System.Linq.IQueryable<TLicense> Licenses { get;  }
        Task CreateAsync(TLicense license);
        Task UpdateAsync(TLicense license);
        /// <summary>
        /// Deletes by serial number, while lookup is by int id.
        /// </summary>
        Task DeleteAsync(string serialNumber);
        Task<TLicense> FindByIdAsync(int id);
        /// <summary>
        /// Finds a license by its serial number.
        /// </summary>
        TLicense FindById(string serialNumber);
        /// <summary>
        /// Saves only the usage counter of the license.
        /// </summary>
        Task UpdateCounterAsync(TLicense license);
    }
}
