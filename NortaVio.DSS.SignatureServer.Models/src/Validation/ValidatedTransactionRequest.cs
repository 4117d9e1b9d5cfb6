/*
 * Holds a validated transaction with its principal and string parameters. It does not inherit
 * ValidatedEndpointRequest, so it has no UserId or Operation.
 */
using System.Collections.Generic;
using System.Security.Claims;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class ValidatedTransactionRequest
    {
        public DssTransaction Raw { get; set; }
        public ClaimsPrincipal Subject { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
    }
}
