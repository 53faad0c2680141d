/*
 * Wraps one email address, given to the constructor, as a request body.
 */
namespace Melvevia.Request
{
    public sealed class LostCredentialsRequest
    {
        public LostCredentialsRequest(string email)
        {
            emailAddress = email;
        }

        public string emailAddress { get; set; }
    }
}
