using UnityEngine;

/// <summary>
/// A cell of a hex grid, at its cube coordinates.
/// </summary>
public class Tile : MonoBehaviour
{
    public CubeIndex index;
}
