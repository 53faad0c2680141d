using TMPro;
using UnityEngine;

/// <summary>
/// Shows which wave of the encounter is on, as "2/3".
/// </summary>
public class WaveCounter : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    public void Set(int current, int total)
    {
        _text.text = current + "/" + total;
    }
}
