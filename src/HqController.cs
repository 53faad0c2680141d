/*
 * Drives the headquarters scene, which is laid out as three horizontal pages 19.2 units apart that
 * the camera slides between. Page 0 is at x −19.2, page 1 at x 0 and page 2 at x 19.2, and the
 * same index selects that page's raycaster and canvas group. A left or right click starts a
 * half-second eased camera move; during the move the navigation buttons are hidden and further
 * clicks are ignored. When the move ends, the page under the camera is unlocked and the others are
 * hidden. Reaching page 2 also reveals the carousel and fires the sword-collection analytics
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Miteza.Analytics;
using Zenject;

public class HqController : MonoBehaviour
{
    /// <summary>
    /// Read and reset in Awake, so setting it affects only the next time this scene loads, which
    /// then opens on page 0.
    /// </summary>
    public static bool StartInTrophy = false;

    // Scroll Parameters
    [SerializeField]
    private Transform _cameraTransform;

    [SerializeField]
    private GameObject[] _buttons;

    [SerializeField]
    private GraphicRaycaster[] _raycasters;

    [SerializeField]
    private CanvasGroup[] _canvasGroups;

    [Header("Collection")]
    [SerializeField]
    private Animator _carouselAnimator;

    private bool _isScrolling;
    private int _hiddenHash = Animator.StringToHash("Hidden");
    private int _hqModeHash = Animator.StringToHash("HqMode");

    [Inject]
    private AppDictSignal.Trigger _appDictTrigger;

    [Inject]
    private AppPageSignal.Trigger _pageTrigger;

    private void Awake()
    {
        // The carousel starts hidden and in HQ mode; it is revealed only after a scroll ends on
        // page 2.
        _carouselAnimator.SetBool(_hiddenHash, true);
        _carouselAnimator.SetBool(_hqModeHash, true);

        if (StartInTrophy)
        {
            UnlockRaycaster(0);
            _cameraTransform.position = new Vector3(-19.2f, 0, -15);
            StartInTrophy = false;
        }
        else
        {
            UnlockRaycaster(1);
            _cameraTransform.position  = new Vector3(0, 0, -15);
        }
    }

    private void Start()
    {
        SetPageAnalytic();
    }

    private void SetPageAnalytic()
    {
        Dictionary<string, object> data = new Dictionary<string, object>{{"user_rank", SyradexSword.Player.Instance.Party.Level.ToString()}};
        _appDictTrigger.Fire("ctn:surely_you_quest:home", AnalyticsSection.prequest, AnalyticsSubSection.none, data);
    }

    private void SetSwordPageAnalytic()
    {
        _pageTrigger.Fire("ctn:surely_you_quest:sword collection", AnalyticsSection.swords, AnalyticsSubSection.none);
    }

    #region Scrolling
    public void OnLeftClick()
    {
        if(_isScrolling)
            return;

        // Each click moves one page width from the camera's current x.
        StartCoroutine(MoveScroller(_cameraTransform.position.x - 19.2f));
    }

    public void OnRightClick()
    {
        if(_isScrolling)
            return;

        StartCoroutine(MoveScroller(_cameraTransform.position.x + 19.2f));
    }

    private void DisableButtons()
    {
        for(int i = 0; i < _buttons.Length; i++)
            _buttons[i].SetActive(false);
    }

    private void EnableButtons()
    {
        for(int i = 0; i < _buttons.Length; i++)
            _buttons[i].SetActive(true);
    }

    private void OnScrollingdone()
    {
        _isScrolling = false;

        EnableButtons();

        // Mathf.Approximately tolerates float drift; any x that is neither 19.2 nor 0, including
        // −19.2, falls through to page 0.
        if(Mathf.Approximately(_cameraTransform.position.x, 19.2f))
        {
            _carouselAnimator.SetBool(_hiddenHash, false);

            UnlockRaycaster(2);
            SetSwordPageAnalytic();
        }
        else if(Mathf.Approximately(_cameraTransform.position.x, 0f))
        {
            UnlockRaycaster(1);
        }
        else
        {
            UnlockRaycaster(0);
        }
    }

    /// <summary>
    /// Leaves exactly one raycaster and one canvas group enabled and visible; an index outside the
    /// arrays disables all of them.
    /// </summary>
    private void UnlockRaycaster(int index)
    {
        for(int i = 0; i < _raycasters.Length; i++)
        {
            _raycasters[i].enabled = i == index;
        }

        for(int i = 0; i < _canvasGroups.Length; i++)
        {
            bool isInteractable = i == index;
            _canvasGroups[i].alpha = isInteractable ? 1 : 0;
            _canvasGroups[i].interactable = isInteractable;
            _canvasGroups[i].blocksRaycasts =  isInteractable;
        }
    }

    /// <summary>
    /// Unlike UnlockRaycaster, this leaves the other groups as they are, so during a scroll both
    /// the departing and the arriving page are visible.
    /// </summary>
    private void UnlockCanvasGroup(int index)
    {
        _canvasGroups[index].alpha = 1;
        _canvasGroups[index].interactable = true;
        _canvasGroups[index].blocksRaycasts = true;
    }

    private IEnumerator MoveScroller(float targetPosition)
    {
        _isScrolling = true;
        DisableButtons();
        // The carousel is hidden for every scroll, including when leaving page 2.
        _carouselAnimator.SetBool(_hiddenHash, true);

        if(Mathf.Approximately(targetPosition, 19.2f))
        {
            UnlockCanvasGroup(2);
        }
        else if(Mathf.Approximately(targetPosition, 0f))
        {
            UnlockCanvasGroup(1);
        }
        else
        {
            UnlockCanvasGroup(0);
        }

        yield return Yielders.Wait(0.1f);

        float duration = 0.5f;
        float timer = 0;

        Vector3 startPosition = _cameraTransform.position;
        Vector3 endPosition = startPosition;
        endPosition.x = targetPosition;

        while(timer < duration)
        {
            timer += Time.deltaTime;

            // SmoothStep eases in and out: a time ratio of 0.25 maps to about 0.156, and 0.5 maps
            // to 0.5.
            _cameraTransform.position = Vector3.Lerp(startPosition, endPosition,  Mathf.SmoothStep (0.0f, 1.0f, timer / duration));
            yield return null;
        }

        // Setting the exact end position makes the page checks in OnScrollingdone see the target
        // value directly.
        _cameraTransform.position = endPosition;

        OnScrollingdone();
    }
    #endregion

}
