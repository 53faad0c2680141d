/*
 * Response carrying a single display name string.
 */
namespace Melvevia.Response
{
    public sealed class DisplayNameResponseVO
    {
        public string displayName { get; set; }
    }
}
