/*
 * Shows a town marker only if its kingdom has a reveal grid. A town not yet found is drawn greyed
 * and cannot be clicked. A found town asks for confirmation on a tap and then zooms the map into
 * it.
 */
using UnityEngine;

using SVGImporter;

public class WorldmapTown : MonoBehaviour
{
    [SerializeField]
    Kingdom _kingdom;
    [SerializeField]
    int _townId;
    [SerializeField]
    SVGAsset _greyedVersion;
    [SerializeField]
    AudioClip _clickSfx;

	void Start ()
	{
	    if (MapDataController.Instance.HasKingdom(_kingdom))
	    {
	        if (!MapDataController.Instance.HasTown(_kingdom, _townId))
	        {
	            GetComponent<SVGRenderer>().vectorGraphics = _greyedVersion;
	        }
            else
            {
                gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnTownClick);
            }
        }
	    else
	    {
	        Destroy(gameObject);
	    }
	}

    void OnTownClick()
    {
        SoundManager.PlaySfx(_clickSfx);
        // ZoomAndGo runs only as the dialog's callback, so the zoom happens after the player
        // confirms.
        ModalWindow.Show(Localizer.Localize("[WarpText_Town]"), ZoomAndGo);
    }

    void ZoomAndGo()
    {
        WorldmapController.Instance.ZoomInOnTown(_kingdom, _townId, transform.position);
    }
}
