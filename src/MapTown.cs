/*
 * Drives a town marker on the world map. Init binds it to its tile and controller, sets the
 * localized name and hides its canvas, and a click moves the player to the town through the
 * KingdomController. ShowTownCanvas and HideTownCanvas open and close the town panel, loading the
 * background per kingdom and releasing unused assets after closing.
 */
using RTLTMPro;
using SVGImporter;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InteractiveMapElement))]
public class MapTown : MonoBehaviour
{
    [SerializeField] GameObject _canvas;
    [SerializeField] TextLocalizer _townName;
    [SerializeField] Image _background;
    [SerializeField] SVGImage _banner;
    [SerializeField] Animator _animator;
    [SerializeField] AudioClip _clickSfx;
    [SerializeField] GameObject _buttons;
    [SerializeField, AssetPath(typeof(Sprite))] string[] _townbackgroundSprites;
    [SerializeField] SVGAsset[] _bannerAssets;

    KingdomController _kingdomController;
    public MapTile Tile { get; private set; }
    public CubeIndex CubeIndex { get { return Tile.index; } }

    void Start() {
        GetComponent<InteractiveMapElement>().OnClick.AddListener(OnTownClicked);
    }

    public void Init(MapTile tile, int id, string townName, KingdomController kingdomController, Camera canvasCamera) {
        Tile = tile;
        this._kingdomController = kingdomController;
        _townName.DynamicText = Localizer.Localize(townName);
        GetComponentInChildren<Canvas>().worldCamera = canvasCamera;
        _canvas.SetActive(false);
    }

    public void ShowTownCanvas() {
        _canvas.SetActive(true);
        if (SyradexSword.Player.Instance.VisitedFirstTown) {
            _buttons.SetActive(true);
        }
        // Both arrays are indexed by the Kingdom enum's integer value, so their order must follow
        // that enum and cover every kingdom used.
        _background.sprite = Resources.Load<Sprite>(_townbackgroundSprites[(int)_kingdomController.Kingdom]);
        _banner.vectorGraphics = _bannerAssets[(int)_kingdomController.Kingdom];
    }

    public void HideTownCanvas() {
        _animator.SetTrigger("Hide");
        // The 0.8 second wait lets the Hide animation play before the canvas is switched off.
        StartCoroutine(WaitAndDo(0.8f, () => {
            _canvas.SetActive(false);
            Resources.UnloadUnusedAssets();
        }));        
    }

    void OnTownClicked() {
        // Clicks before Init are ignored because no controller is set yet.
        if (_kingdomController != null) {
            SoundManager.PlaySfx(_clickSfx);
            _kingdomController.MovePlayerToTown(Tile, _kingdomController.OnReachedTown);
        }
    }

    IEnumerator WaitAndDo(float duration, Action callback) {
        yield return Yielders.Wait(duration);
        if (callback != null)
            callback();
    }
}
