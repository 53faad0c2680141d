/*
 * Login form data. The username setter lower-cases and trims the value, and a null value throws
 * there; the pin is stored exactly as given.
 */
namespace GalnoRex
{
    public class LoginRequest
    {
        private string _username;
 
        public string Username
        {
            get { return _username.ToLowerInvariant(); }
            set { _username = value.ToLowerInvariant().Trim(); }
        }
 
        public string Pin { get; set; }
 
        public LoginRequest()
        {
            _username = string.Empty;
            Pin = string.Empty;
        }
    }
}
