using UnityEngine;

/// <summary>
/// The player menu's carousels, held by the menu in the scene; the menu asks nothing of it yet.
/// </summary>
public class CarouselController : MonoBehaviour
{
}
