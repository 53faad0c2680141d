/*
 * Displays a Statistic's current-to-maximum ratio either as an Image fill amount or by sliding the
 * bar rect left. It can also write both values as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMenuHealthBar : MonoBehaviour
{
	[SerializeField] private bool _fill;
	[SerializeField] private RectTransform _bar;
	[SerializeField] private Text _text;

	private Image _fillImage;

	private void Awake()
	{
		if (_fill)
		{
			_fillImage = _bar.GetComponent<Image>();
		}
	}

	public void UpdateStats(Statistic stats)
	{
		if (_fill)
		{
			// Covers UpdateStats arriving before Awake has cached the image.
			if (_fillImage == null)
			{
				_fillImage = _bar.GetComponent<Image>();
			}

			_fillImage.fillAmount = stats.Current / stats.Maximum;
		}
		else
		{
			var pos = _bar.anchoredPosition;
			// Slides the bar by the missing share of its width. With a width of 200 and a ratio of
			// 0.25, x is -200 + 50 = -150.
			pos.x = -_bar.sizeDelta.x + _bar.sizeDelta.x * (stats.Current / stats.Maximum);
			_bar.anchoredPosition = pos;
		}

		if (_text)
		{
			_text.text = string.Format("{0}/{1}", stats.Current.FormatBigNumber(), stats.Maximum.FormatBigNumber());
		}
	}
}
