/*
 * Identity credentials request whose identityType is set to "_INTERNAL" by both constructors. The
 * two-argument constructor chains to the default one, then stores username as principal and pin as
 * credential.
 */
namespace Melvevia.Request
{
    public class IdentityRequest
    {
        public IdentityRequest()
        {
            identityType = "_INTERNAL";
        }

        public IdentityRequest(string username, string pin) : this()
        {
            principal = username;
            credential = pin;
        }

        public string principal { get; set; }
        public string credential { get; set; }
        public string identityType { get; set; }
    }
}
