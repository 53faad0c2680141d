/*
 * Tracks whether a UI page is hidden, showing, visible or hiding, and hands out the in and out
 * tweens for its RectTransform. A PageGroup drives it by calling OnPageWillShow or OnPageWillHide
 * before a tween and OnPageDidShow or OnPageDidHide from the tween's completion. Unity's enable
 * and disable callbacks also overwrite the state.
 */
using DG.Tweening;
using System;
using System.Diagnostics;
using UnityEngine;

namespace CalvaVan.UI
{
    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform)), DebuggerDisplay("Page ({name}, {_pageId})")]
    public class Page : MonoBehaviour
    {
        [SerializeField]
        private PageTweenSettings _pageTweenIn;

        [SerializeField]
        private PageTweenSettings _pageTweenOut;

        [SerializeField, HideInInspector]
        private string _pageId;

        /// <summary>
        /// Cached in Awake, and RequireComponent guarantees one is present. Both tween getters
        /// animate it.
        /// </summary>
        private RectTransform _rectTransform;

        private PageState _state = PageState.Hidden;

        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        public string PageId { get { return _pageId; } }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            _state = PageState.Visible;
        }

        /// <summary>
        /// activeSelf stays true when the page is disabled only because an ancestor was
        /// deactivated, so the page then keeps counting as Visible. Only its own SetActive(false)
        /// makes it Hidden.
        /// </summary>
        private void OnDisable()
        {
            _state = gameObject.activeSelf ? PageState.Visible : PageState.Hidden;
        }

        /// <summary>
        /// True when the state is a subset of Showing|Visible (10). Showing (8) gives 8 &amp; 10 =
        /// 8, a match, while Hiding (4) gives 4 &amp; 10 = 0, no match.
        /// </summary>
        public bool IsShowingOrVisible()
        {
            return (_state & PageState.ShowingOrVisible) == _state;
        }

        public bool IsHidingOrHidden()
        {
            return (_state & PageState.HidingOrHidden) == _state;
        }

        public void OnPageWillShow()
        {
            _state = PageState.Showing;
            gameObject.SetActive(true);
        }

        public void OnPageDidShow()
        {
            _state = PageState.Visible;
        }

        public void OnPageWillHide()
        {
            _state = PageState.Hiding;
        }

        public void OnPageDidHide()
        {
            _state = PageState.Hidden;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A null _pageTweenIn makes this throw, so it must be assigned unless PageGroup is always
        /// given an override for this page.
        /// </summary>
        public Tween GetTweenIn()
        {
            return _pageTweenIn.GetTween(_rectTransform);
        }

        public Tween GetTweenOut()
        {
            return _pageTweenOut.GetTween(_rectTransform);
        }

        /// <summary>
        /// Single-bit states let the two combined masks test membership with one AND.
        /// </summary>
        [Flags]
        private enum PageState
        {
            Invalid = 0,
            Hidden = 1,
            Visible = 2,
            Hiding = 4,
            Showing = 8,
            ShowingOrVisible = Showing | Visible,
            HidingOrHidden = Hiding | Hidden,
        }
    }
}
