// Stand-in for ASP.NET Identity 2 (Microsoft.AspNet.Identity.Core): the result of an identity operation.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        public IdentityResult(params string[] errors) : this((IEnumerable<string>)errors) { }

        public IdentityResult(IEnumerable<string> errors)
        {
            Errors = (errors ?? new string[0]).ToList();
            Succeeded = false;
        }

        protected IdentityResult(bool success)
        {
            Succeeded = success;
            Errors = new string[0];
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }

        public static IdentityResult Success { get; } = new IdentityResult(true);

        public static IdentityResult Failed(params string[] errors) => new IdentityResult(errors);
    }
}
