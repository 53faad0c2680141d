/*
 * Pooled damage number: each enable schedules its own despawn after _lifeTime seconds, and
 * SetDamage reformats the text only when the value changes but always updates color and scale.
 */
using TMPro;
using UnityEngine;

public class DamageFloater : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    [SerializeField]
    private float _lifeTime = 2f;

    private float _damage = -1f;

    private void OnEnable()
    {
        ObjectPool.Despawn(gameObject, _lifeTime);
    }

    public void SetDamage(float damage, Color color, Vector3 size)
    {
        if (!Mathf.Approximately(damage, _damage))
        {
            _damage = damage;
            _text.text = BigNumberExtentions.FormatBigNumber(damage);
        }

        _text.color = color;
        _text.rectTransform.localScale = size;
    }
}
