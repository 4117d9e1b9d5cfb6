/*
 * Plain transaction holder with description, CreatedAt and ExpireAt longs, id, extra parameters
 * and document refs. Nothing is initialized, so the collections start null.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    using System.Collections.Generic;

    public class TransactionInfo
    {
        public TransactionDescription Description { get; set; }

        public long CreatedAt { get; set; }

        public long ExpireAt { get; set; }

        public string Id { get; set; }

        public Dictionary<string, string> AdditionalParameters { get; set; }

        public IList<string> DocumentRefs { get; set; }
    }
}
