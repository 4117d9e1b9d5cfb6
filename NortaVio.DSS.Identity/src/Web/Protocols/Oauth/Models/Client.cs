/*
 * OAuth client registration model holding identity, enabled state, allowed flows, secrets,
 * redirect URIs, token format, lifetimes, scopes and consent settings. The constructor creates an
 * empty redirect URI list, an empty secret list and a flow list holding only AuthorizationCode, so
 * items can be added to these at once. ExtendedProperties, AllowedScopes and RequiredScopes start
 * null.
 */
using System.Collections.Generic;
using NortaVio.DSS.Identity.Web.Protocols.Oauth.Enums;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Models
{
    public class Client
    {
        public Client()
        {
            RedirectUris = new List<string>();
            ClientSecrets = new List<Secret>();
            // The name is written as Enums.Flows because, inside this class, a bare Flows in an
            // expression binds to the Flows property rather than the enum.
            Flows = new List<Flows> { Enums.Flows.AuthorizationCode };
        }

        public string ClientId { get; set; }
        
        public string ClientName { get; set; }
        
        public string Description { get; set; }

        public bool Enabled { get; set; }
        
        public IEnumerable<Flows> Flows { get; set; }
        
        public List<Secret> ClientSecrets { get; set; }
        
        public List<string> RedirectUris { get; set; }
        
        public ClientType Type { get; set; }

        public AccessTokenType AccessTokenType { get; set; }

        public int AuthorizationCodeLifetime { get; set; }

        public int RefreshTokenLifetime { get; set; }

        public int AccessTokenLifetime { get; set; }
        
        public int IdentityTokenLifetime { get; set; }
        
        public IDictionary<string, string> ExtendedProperties { get; set; }

        public virtual bool SuppressAuthForIssue { get; set; }

        public virtual IList<string> AllowedScopes { get; set; }

        public virtual bool RequireConsent { get; set; }

        public virtual int? ConsentLifetime { get; set; }

        public virtual IList<string> RequiredScopes { get; set; }
    }
}
