/*
 * Request body carrying one confirmation code, set by the constructor.
 */
namespace Assets.GalnoRex.Melvevia.Request
{
    public sealed class ConfirmRequest
    {
        public ConfirmRequest(string code)
        {
            confirmationCode = code;
        }

        public string confirmationCode { get; set; }
    }
}
