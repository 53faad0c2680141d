/*
 * Clickable warp marker. A click plays a sound and asks for confirmation, and on confirm
 * MapTile.Warp moves the player to the target kingdom.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

public class WarpTile : MonoBehaviour
{
    MapTile _mapTile;
    [SerializeField] AudioClip _travelSfx;
    void Start()
    {
        GetComponent<InteractiveMapElement>().OnClick.AddListener(Click);
        // Sorting order falls as z grows, so z = 2 gives -200.
        GetComponentInChildren<SVGImporter.SVGRenderer>().sortingOrder = (int)(transform.position.z * -100f);
    }

    public void Initialize(MapTile tile)
    {
        _mapTile = tile;
    }

    void Click() {
        SoundManager.PlaySfx(_travelSfx);
        // Each of the five kingdoms has its own localized prompt. Any other value plays the sound
        // but shows nothing.
        switch (_mapTile.WarpKingdom) {
            case Kingdom.Rhyboflaven:
                ModalWindow.Show(Localizer.Localize("[WarpText_Rhyboflaven]"), _mapTile.Warp);
                break;
            case Kingdom.DinosaurKingdom:
                ModalWindow.Show(Localizer.Localize("[WarpText_DinosaurKingdom]"), _mapTile.Warp);
                break;
            case Kingdom.Transylbria:
                ModalWindow.Show(Localizer.Localize("[WarpText_Transylbria]"), _mapTile.Warp);
                break;
            case Kingdom.BarrenFaceland:
                ModalWindow.Show(Localizer.Localize("[WarpText_BarrenFaceland]"), _mapTile.Warp);
                break;
            case Kingdom.KeelhaulCove:
                ModalWindow.Show(Localizer.Localize("[WarpText_KeelhaulCove]"), _mapTile.Warp);
                break;
            default:
                break;
        }
    }
}
