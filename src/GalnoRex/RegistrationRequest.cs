/*
 * Registration form data. The username is lower-cased and trimmed when set, a null username
 * throws, and email and password are stored exactly as given.
 */
namespace GalnoRex
{
    public class RegistrationRequest
    {
        private string _username;
 
        public string Username
        {
            get { return _username.ToLowerInvariant(); }
            set { _username = value.ToLowerInvariant().Trim(); }
        }
 
        public string Email { get; set; }
 
        public string Password { get; set; }
 
        public RegistrationRequest()
        {
            _username = string.Empty;
            Email = string.Empty;
            Password = string.Empty;
        }
    }
}
