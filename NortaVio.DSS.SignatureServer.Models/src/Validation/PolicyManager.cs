/*
 * Runs the registered policy validators in enumeration order, skipping each one whose Type flag is
 * not contained in the requested types. The first failing result is returned as is and stops the
 * loop. If none fail, or none apply, a fresh result with no error is returned.
 */
using NortaVio.DSS.Common.Service;
using NortaVio.DSS.SignatureServer.Validation;
using System.Collections.Generic;
using System.Security.Claims;

namespace NortaVio.DSS.SignatureServer.Validation
{
    public class PolicyManager
    {
        private readonly IEnumerable<IPolicyValidator> policyValidators;

        public PolicyManager(IEnumerable<IPolicyValidator> policyValidators)
        {
            this.policyValidators = policyValidators;
        }

        public PolicyValidationResult ValidatePolicy(PolicyTypes types, DSSActions operation, ClaimsPrincipal subject)
        {
            var result = new PolicyValidationResult();

            foreach (var validator in policyValidators)
            {
                // Example: with types A|B and validators of type A, C and B, C is skipped. A
                // validator whose Type is zero is never skipped, because HasFlag of zero is true.
                if (!types.HasFlag(validator.Type)) { continue; }
                {
                    var validationResult = validator.Validate(operation, subject);

                    if (validationResult.IsError)
                    {
                        return validationResult;
                    }
                }
            }

            return result;
        }
    }
}
