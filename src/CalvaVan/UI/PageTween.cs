/*
 * Defines tween settings assets that build DOTween animations for a page's RectTransform. The base
 * class holds only a duration and an optional reverse asset. The two overlay subclasses look up
 * children named Background and Panel under the page. They fade the background's CanvasGroup and
 * either tween the panel's anchors or scale it. Each returns a Sequence whose parts start at their
 * own delays, and PageGroup plays it and tags it with the page.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CalvaVan.UI
{
    [CreateAssetMenu]
    public class ModalOverlayTweenSettings : PageTweenSettings
    {
        [Range(0, 2)]
        [SerializeField]
        private float _transitionDelay;

        [Range(0, 2)]
        [SerializeField]
        private float _fadeDelay;

        [SerializeField]
        private Ease _ease;

        [Header("Fixed start anchors")]
        [Tooltip("Use this to force the start location and make (probably in tweens) look proper and originate from a fixed location"), SerializeField]
        private bool _useStartAnchor;

        [SerializeField]
        private float _destinationAlpha = 1;

        [SerializeField]
        private float _startAlpha;

        [SerializeField]
        private Vector2 _destinationAnchorMin = Vector2.zero;

        [SerializeField]
        private Vector2 _destinationAnchorMax = Vector2.one;

        [SerializeField]
        private Vector2 _startAnchorMin = Vector2.zero;

        [SerializeField]
        private Vector2 _startAnchorMax = Vector2.one;

        public override Tween GetTween(RectTransform context)
        {
            // Lookup is by direct child name. A page using these settings needs a Background child
            // with a CanvasGroup and a Panel child, otherwise this throws.
            var backgroundCanvasGroup = context.FindChild("Background").GetComponent<CanvasGroup>();
            var panelRect = context.FindChild("Panel").transform as RectTransform;

            // All three tweens share the base duration and one ease, so only their start times
            // differ.
            var anchorMinTween = panelRect.DOAnchorMin(_destinationAnchorMin, _duration).SetEase(_ease);
            var anchorMaxTween = panelRect.DOAnchorMax(_destinationAnchorMax, _duration).SetEase(_ease);
            var fadeTween = backgroundCanvasGroup.DOFade(_destinationAlpha, _duration).SetEase(_ease);

            // Without this, DOTween starts from the panel's and background's own values. With it,
            // every run starts from the fixed values, so an interrupted transition restarts from
            // the same place.
            if (_useStartAnchor)
            {
                anchorMinTween.ChangeStartValue(_startAnchorMin);
                anchorMaxTween.ChangeStartValue(_startAnchorMax);
                fadeTween.ChangeStartValue(_startAlpha);
            }

            // Insert places each tween at an absolute time. With _fadeDelay 0, _transitionDelay
            // 0.2 and _duration 0.3, the fade runs from 0 to 0.3 and the anchors from 0.2 to 0.5,
            // so the sequence lasts 0.5 seconds.
            var sequence = DOTween.Sequence()
                .Insert(_fadeDelay, fadeTween)
                .Insert(_transitionDelay, anchorMinTween)
                .Insert(_transitionDelay, anchorMaxTween);

            return sequence;
        }
    }

    public class PageTweenSettings : ScriptableObject
    {
        /// <summary>
        /// Optional asset whose tween GetReverseTween returns. When it is empty, this asset's own
        /// tween is used.
        /// </summary>
        [SerializeField]
        private PageTweenSettings _reverse;

        [Range(0, 2)]
        [SerializeField]
        protected float _duration = 0.3f;

        /// <summary>
        /// The base asset has no animation of its own. A page given one throws here when PageGroup
        /// asks it for a tween.
        /// </summary>
        public virtual Tween GetTween(RectTransform context)
        {
            throw new NotImplementedException();
        }

        public Tween GetReverseTween(RectTransform context)
        {
            return _reverse == null ? GetTween(context) : _reverse.GetTween(context);
        }
    }

    [CreateAssetMenu]
    public class ScaleOverlayTweenSettings : PageTweenSettings
    {
        [Range(0, 2)]
        [SerializeField]
        private float _transitionDelay;

        [Range(0, 2)]
        [SerializeField]
        private float _fadeDelay;

        [Header("Fixed start anchors")]
        [Tooltip("Use this to force the start location and make (probably in tweens) look proper and originate from a fixed location"), SerializeField]
        private bool _useStartAnchor;

        [SerializeField]
        private float _startAlpha;

        [SerializeField]
        private Ease _ease;

        [SerializeField]
        private Vector3 _destinationScaleValue = Vector3.one;

        [SerializeField]
        private Vector3 _startScaleValue = Vector3.zero;

        [SerializeField]
        private float _destinationAlpha = 1;

        [SerializeField]
        private Vector2 _startAnchorMin = Vector2.zero;

        [SerializeField]
        private Vector2 _startAnchorMax = Vector2.one;

        public override Tween GetTween(RectTransform context)
        {
            var backgroundCanvasGroup = context.FindChild("Background").GetComponent<CanvasGroup>();
            var panelRect = context.FindChild("Panel").transform as RectTransform;

            var scaleTween = panelRect.DOScale(_destinationScaleValue, _duration).SetEase(_ease);
            var fadeTween = backgroundCanvasGroup.DOFade(_destinationAlpha, _duration).SetEase(_ease);

            // Unlike the modal settings, the anchors are set at once here rather than tweened,
            // while scale and alpha get fixed start values. With the default start scale of zero,
            // the panel grows from nothing.
            if (_useStartAnchor)
            {
                panelRect.anchorMin = _startAnchorMin;
                panelRect.anchorMax = _startAnchorMax;
                scaleTween.ChangeStartValue(_startScaleValue);
                fadeTween.ChangeStartValue(_startAlpha);
            }

            // The fade starts at _fadeDelay and the scale at _transitionDelay. The sequence ends
            // when the later of the two finishes.
            var sequence = DOTween.Sequence()
                .Insert(_fadeDelay, fadeTween)
                .Insert(_transitionDelay, scaleTween);

            return sequence;
        }
    }
}
