/*
 * User store extension for contact details. It finds users by phone digits, lowered email or a
 * contact of a given type. It reads, adds, updates and removes a user's contacts, and its only
 * synchronous call returns a dictionary of string keys to integers for one contact type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NortaVio.DSS.Common.UserManagementService;

namespace NortaVio.DSS.Identity
{
    public interface IUserContactInfoStore<TUser> : IDssUserStore<TUser> where TUser : class, IDssUser
    {
        Dictionary<string, int> GetContactGroups(ContactInfoType contactType);
        Task<TUser> FindByPhoneAsync(string phoneDigits);
        Task<TUser> FindByEmailAsync(string loweredEmail);
        Task<TUser> FindByContactAsync(string contact, ContactInfoType contactType);
        Task<List<UserContactInfo>> GetContactInfosAsync(TUser user, ContactInfoType contactType);
        Task AddContactInfoAsync(TUser user, UserContactInfo contactInfo);
        Task UpdateContactInfoAsync(TUser user, UserContactInfo contactInfo);
        Task RemoveContactInfoAsync(TUser user, UserContactInfo contactInfo);
    }
}
