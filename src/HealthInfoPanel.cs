/*
 * Copies a health item's icon, name and description into the panel's widgets. Text targets that
 * are not assigned are skipped.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class HealthInfoPanel : MonoBehaviour {
    [SerializeField]
    private SVGImage _icon;

    [SerializeField]
    private Text _header;
    [SerializeField]
    private Text _description;

    public void UpdateHealthItem(HealthItem item) {
        ChangeGraphic(_icon, item.Icon);
        ChangeText(_header, item.ItemName);
        ChangeText(_description, item.ItemDescription);
    }

    private void ChangeText(Text target, string text) {
        if (target) {
            target.text = text;
        }
    }

    private void ChangeGraphic(SVGImage svgTarget, SVGAsset svgGraphic) {
        // A null icon leaves the current graphic showing, and an unchanged one is not reassigned.
        if (svgGraphic && svgTarget.vectorGraphics != svgGraphic) {
            svgTarget.vectorGraphics = svgGraphic;
        }
    }
}
