/*
 * Stored authentication assertion with an identifier, owning user, value and numeric expiry.
 */
namespace NortaVio.DSS.Identity
{
    public interface IAuthnAssertion
    {
        string Id { get; set; }

        string UserId { get; set; }

        string Value { get; set; }

        long ExpiresAt { get; set; }
    }
}
