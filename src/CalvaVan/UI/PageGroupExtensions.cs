/*
 * Wraps PageGroup page changes in RSG promises that resolve once the relevant page's tween has
 * finished. Each call subscribes a one-shot handler to the matching Did event, which removes
 * itself after resolving, and then starts the change.
 */
using RSG;

namespace CalvaVan.UI
{
    public static class PageGroupExtensions
    {
        public static IPromise SetCurrentPagePromise(this PageGroup pageGroup, Page page)
        {
            // Resolves at once, even if the page is still tweening in.
            if (pageGroup.CurrentPage == page)
            {
                return Promise.Resolved();
            }

            var promise = new Promise();
            // Declared before it is assigned so the lambda can refer to itself and unsubscribe.
            System.Action<Page> showDelegate = null;
            showDelegate = p =>
            {
                // Completions of other pages are ignored, and the handler stays subscribed until
                // this page finishes showing.
                if (p != page)
                {
                    return;
                }

                promise.Resolve();
                pageGroup.PageDidShow -= showDelegate;
            };
            pageGroup.PageDidShow += showDelegate;

            pageGroup.SetCurrentPage(page);
            return promise;
        }

        public static IPromise HideAllPromise(this PageGroup pageGroup)
        {
            if (pageGroup.CurrentPage == null)
            {
                return Promise.Resolved();
            }

            // Captured before HideAll clears CurrentPage. The promise waits for this page's out
            // tween.
            var currentPage = pageGroup.CurrentPage;
            var promise = new Promise();
            System.Action<Page> hideDelegate = null;
            hideDelegate = p =>
            {
                if (p != currentPage)
                {
                    return;
                }
                promise.Resolve();
                pageGroup.PageDidHide -= hideDelegate;
            };

            pageGroup.PageDidHide += hideDelegate;

            pageGroup.HideAll();
            return promise;
        }
    }
}
