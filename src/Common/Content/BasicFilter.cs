using GalnoRex;
using GalnoRex.Content;
using Zenject;

namespace Common.Content
{
    /// <summary>
    /// Keeps the items that are published by now and meant for the player's country, the one the
    /// game server is told with every request.
    /// </summary>
    public sealed class BasicFilter : IContentItemFilter
    {
        private readonly BackendService _backendService;

        [Inject]
        public BasicFilter(BackendService backendService)
        {
            _backendService = backendService;
        }

        public bool Filter(IContentItemVO item)
        {
            return item.IsPublished() && item.IsAvailableForCountry(_backendService.CountryCode);
        }
    }
}
