/*
 * Response carrying one flag telling whether an email is in use.
 */
namespace Melvevia.Response
{
    public class EmailInUseResponseVO
    {
        public bool emailInUse { get; set; }
    }
}
