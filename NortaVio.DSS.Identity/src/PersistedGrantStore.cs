/*
 * Turns typed tokens into PersistedGrant records and back. The serializer converts each value to
 * and from JSON, and the underlying store saves, loads and removes the records. Each subclass
 * supplies GrantType, which is stamped on every saved grant and used to filter a user's grants.
 */
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NortaVio.DSS.Identity;

public abstract class PersistedGrantStore<TToken> where TToken : class
{
    private readonly PersistedGrantSerializer serializer;

    protected IPersistedGrantStore Store { get; set; }

    protected PersistedGrantStore(IPersistedGrantStore store, PersistedGrantSerializer serializer)
    {
        Store = store;
        this.serializer = serializer;
    }

    /// <summary>
    /// Grants saved under one value are found again only while it still matches, so it should stay
    /// fixed per subclass.
    /// </summary>
    protected abstract string GrantType { get; }

    protected async Task<IEnumerable<TToken>> RestoreAllAsync(string userId)
    {
        // Loads all of the user's grants and keeps those of this GrantType. Each value is
        // converted from JSON lazily, when the result is enumerated.
        return (await Store.GetAllUserGrantsAsync(userId))
            .ToList()
            .Where(g => g.Type == GrantType)
            .Select(g => serializer.ConvertFromJson<TToken>(g.Value));
    }

    protected async Task<string> StoreGrantAsync(string id, string clientId, string userId, long createdAt, long? expiresAt, TToken value)
    {
        var token = new PersistedGrant
        {
            Id = id,
            ClientId = clientId,
            CreationTime = createdAt,
            ExpiresAt = expiresAt,
            Type = GrantType,
            UserId = userId,
            Value = serializer.ConvertToJson(value)
        };

        return await Store.SaveAsync(token);
    }

    protected async Task<string> StoreGrantAsync(string id, string clientId, string userId, long createdAt, long? expiresAt, TToken value, bool replaceOld)
    {
        var newToken = new PersistedGrant
        {
            Id = id,
            ClientId = clientId,
            CreationTime = createdAt,
            ExpiresAt = expiresAt,
            Type = GrantType,
            UserId = userId,
            Value = serializer.ConvertToJson(value)
        };

        // When replaceOld is set, each existing grant of this type for the same user and client is
        // removed before saving. Grants of other clients or types are kept.
        if (replaceOld == true)
        {
            var oldGrants = (await Store.GetAllUserGrantsAsync(userId))
                .ToList()
                .Where(g => g.Type == GrantType)
                .Where(g => g.ClientId == clientId);

            foreach (var g in oldGrants)
            {
                await Store.RemoveAsync(g.Id);
            }
        }

        return await Store.SaveAsync(newToken);
    }

    protected async Task<TToken> RestoreGrantAsync(string id)
    {
        var token = await Store.LoadAsync(id);
        // A missing grant yields null, since TToken is a class.
        if (token != null)
        {
            return serializer.ConvertFromJson<TToken>(token.Value);
        }

        return default;
    }

    protected async Task RemoveGrantAsync(string id)
    {
        await Store.RemoveAsync(id);
    }
}
