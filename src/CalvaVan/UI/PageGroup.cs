/*
 * Keeps a set of pages in which at most one is current, animating the chosen page in and every
 * other page out when the current page changes. Pages come from the children in Awake unless the
 * collect mode is Manual, and requests made before Start only replace the start page, which Start
 * then applies. Show and Hide move each page through its Will and Did calls and raise the matching
 * events. Each tween is tagged with its page as the DOTween id, so a later request can kill a
 * running tween for that page.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CalvaVan.UI
{
    public class PageGroup : MonoBehaviour
    {
        [SerializeField]
        private ChildScreenCollectMode _childScreenCollectMode = ChildScreenCollectMode.OnlyDirectChildren;

        [SerializeField]
        private Page[] _pages = new Page[0];

        [SerializeField]
        private Page _startPage;

        [Obsolete("This event has ben replaced by more specific event such as CurrentPageWillChange"), SerializeField]
        private UnityEvent _onPageChanged;

        [SerializeField, HideInInspector]
        private string _pageGroupId;

        /// <summary>
        /// Set in Start. Until then SetCurrentPageImpl only records the requested page as the start
        /// page.
        /// </summary>
        private bool _hasStarted;

        /// <summary>
        /// Every event starts with an empty handler, so they are raised without null checks.
        /// </summary>
        public event Action<Page> PageWillShow = a => { };
        public event Action<Page> PageDidShow = a => { };
        public event Action<Page> PageWillHide = a => { };
        public event Action<Page> PageDidHide = a => { };
        public event Action<Page> CurrentPageWillChange = a => { };

        public enum ChildScreenCollectMode
        {
            All,
            OnlyDirectChildren,
            Manual
        }

        public Page[] Pages { get { return _pages; } }
        public Page CurrentPage { get; private set; }
        public string PageGroupId { get { return _pageGroupId; } }

        private void Awake()
        {
            CollectChildPages();
        }

        private void Start()
        {
            _hasStarted = true;
            // With no start page, Start changes nothing and pages keep whatever active state they
            // were saved with.
            if (_startPage != null)
            {
                SetCurrentPage(_startPage);
            }
        }

        private void CollectChildPages()
        {
            if (_childScreenCollectMode == ChildScreenCollectMode.Manual)
            {
                return;
            }

            // Passing true includes inactive pages, which hidden pages are. The group's own
            // GameObject is searched as well.
            _pages = GetComponentsInChildren<Page>(true);

            if (_childScreenCollectMode == ChildScreenCollectMode.OnlyDirectChildren)
            {
                // Keeps only pages whose parent is this transform, dropping deeper descendants.
                _pages = _pages.Where(p => p.transform.parent == transform).ToArray();
            }
        }

        public void SetCurrentPage(Page currentPage, PageTweenSettings tweenInOverride, PageTweenSettings tweenOutOverride)
        {
            SetCurrentPageImpl(currentPage, tweenInOverride, tweenOutOverride);
        }

        public void SetCurrentPage(Page currentPage)
        {
            SetCurrentPageImpl(currentPage, null, null);
        }

        public void SetStartPage()
        {
            SetStartPage(null, null);
        }

        public void SetStartPage(PageTweenSettings tweenInOverride, PageTweenSettings tweenOutOverride)
        {
            SetCurrentPage(_startPage, tweenInOverride, tweenOutOverride);
        }

        public void SetCurrentPage(string pageId)
        {
            // The first page with a matching id wins. An unknown id logs a warning and leaves
            // every page as it is.
            var page = _pages.FirstOrDefault(p => p.PageId == pageId);
            if (page != null)
            {
                SetCurrentPageImpl(page, null, null);
            }
            else
            {
                UnityEngine.Debug.LogWarningFormat("Failed to set page with id {0} (page not found)", pageId);
            }
        }

        /// <summary>
        /// A null target matches no page in the loop, so every page is hidden and CurrentPage ends
        /// null.
        /// </summary>
        public void HideAll(PageTweenSettings tweenOutOverride = null)
        {
            SetCurrentPageImpl(null, null, tweenOutOverride);
        }

        private void SetCurrentPageImpl(Page currentPage, PageTweenSettings tweenInOverride, PageTweenSettings tweenOutOverride)
        {
            // If the Start method hasn't been ran we set the _startPage variable here and don't alter pages
            if (_hasStarted == false)
            {
                // Before Start the last request wins. A HideAll here clears the start page, so
                // Start shows nothing.
                _startPage = currentPage;
                return;
            }

            // The screen will change to something else (perhaps a null screen so all are hidden) so we'll send the event
            var currentPageChnage = CurrentPage != currentPage;

            // Proactively set the page to be empty so in Show/Hide when using IsVisible and like we (more sure) get something reliable while the tweens playout!\o/
            CurrentPage = null; 

            // A target that is not in _pages leaves CurrentPage null and hides every page.
            foreach (var page in _pages)
            {
                if (page == currentPage)
                {
                    CurrentPage = page;
                    Show(page, tweenInOverride);
                }
                else
                {
                    Hide(page, tweenOutOverride);
                }
            }

            // Raised after the new page's PageWillShow and the other pages' PageWillHide. It
            // carries the new CurrentPage, which may be null.
            if (currentPageChnage)
            {
                CurrentPageWillChange(CurrentPage);
            }

            // Runs on every call that reaches this point, including when the target was already
            // current.
            Resources.UnloadUnusedAssets();
        }

        private void Show(Page page, PageTweenSettings tweenOverride = null)
        {
            // A page already showing or visible keeps its running tween, so repeating a request
            // doesn't restart it.
            if(page.IsShowingOrVisible())
            {
                return;
            }

            page.OnPageWillShow();
            PageWillShow(page);

            // Kills a running out tween for this page without completing it. Its OnComplete
            // therefore never calls OnPageDidHide, which would deactivate the page mid-show.
            DOTween.Kill(page, false);
            // An override wins over the page's own in tween settings.
            var tween = tweenOverride != null ? tweenOverride.GetTween(page.RectTransform) : page.GetTweenIn();
            // The id ties the tween to its page for the Kill calls in Show and Hide.
            tween
                .OnComplete(() => PageTweenInComplete(page))
                .SetId(page)
                .Play();
        }

        private void PageTweenInComplete(Page page)
        {
            page.OnPageDidShow();
            PageDidShow(page);
            // Raised only after a page finishes showing. Hide completions don't raise it.
            _onPageChanged.Invoke();
        }

        private void Hide(Page page, PageTweenSettings tweenOverride = null)
        {
            // Pages already hidden or hiding are skipped, so each change only starts tweens on
            // pages that were showing or visible.
            if (page.IsHidingOrHidden())
            {
                return;
            }

            page.OnPageWillHide();
            PageWillHide(page);

            // As in Show, killing without completion keeps a cut-short in tween from marking the
            // page Visible.
            DOTween.Kill(page);
            var tween = tweenOverride != null ? tweenOverride.GetTween(page.RectTransform) : page.GetTweenOut();
            tween
                .OnComplete(() => PageTweenOutComplete(page))
                .SetId(page)
                .Play();
        }

        private void PageTweenOutComplete(Page page)
        {
            // The page is only deactivated here, after its out tween has finished.
            page.OnPageDidHide();
            PageDidHide(page);
        }
    }
}
