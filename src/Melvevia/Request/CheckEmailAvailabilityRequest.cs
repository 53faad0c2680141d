/*
 * Wraps one email address, set by the constructor, as a request body.
 */
namespace Melvevia.Request
{
    public class CheckEmailAvailabilityRequest
    {
        public CheckEmailAvailabilityRequest(string email)
        {
            emailAddress = email;
        }

        public string emailAddress { get; set; }
    }
}
