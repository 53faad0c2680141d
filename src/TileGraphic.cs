/*
 * Per-tile graphic settings that also run in edit mode: a hidden serialized GraphicState exposed
 * by a property, lock and update flags, and asset references.
 */
using UnityEngine;
using SVGImporter;

[ExecuteInEditMode]
public class TileGraphic : MonoBehaviour
{
    [SerializeField, HideInInspector]
    private GraphicState _graphicState;
    public GraphicState GraphicState { get { return _graphicState; } set { _graphicState = value; } }
    [SerializeField]
    private bool _locked;
    [SerializeField]
    private bool _updateGraphic;
    private Grid _grid;
    private KingdomGraphics _kingdomGraphics;
    private Transform _graphicHolder;
    [SerializeField]
    private Transform _assetContainer;
    [SerializeField]
    private GameObject _asset;
}
