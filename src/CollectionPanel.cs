/*
 * Shows whichever sword the carousel has selected: an owned sword is drawn in white with its
 * description, an unowned one in black with a second image and its locked description. The header,
 * element icon and icon color are set in both cases. Owned swords also fire a detail signal,
 * except the first time.
 */
using SyradexSword;
using SVGImporter;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CollectionPanel : MonoBehaviour
{
	[SerializeField]
	private SwordCarousel _swordCarousel;

	[SerializeField]
	private SVGImage _swordHolder;

	[SerializeField]
	private SVGImage _swordHolder2;

	[SerializeField]
	private SVGImage _elementType;

	[SerializeField]
	private TextLocalizer _header;

	[SerializeField]
	private TextLocalizer _description;

	[Inject]
	private SwordDetailSignal.Trigger _detailTrigger;

	/// <summary>
	/// Starts false, so the first owned sword shown fires no signal and every later one does.
	/// </summary>
	private bool _firstSkip;

	public void UpdatePanel()
	{
		Sword selectedSword = _swordCarousel.GetSelectedSword();
		// When this test fails, nothing is updated and the panel keeps its previous content.
		if (selectedSword)
		{
			if (SwordCollection.Instance.ContainsSword(selectedSword))
			{
				_swordHolder.color = Color.white;
				_swordHolder2.gameObject.SetActive(value: false);
				_description.DynamicText = selectedSword.Description;
				SetSwordAnalytics(selectedSword);
			}
			else
			{
				_swordHolder.color = Color.black;
				_swordHolder2.gameObject.SetActive(value: true);
				_description.DynamicText = selectedSword.LockedDescription;
			}
			_swordHolder.vectorGraphics = selectedSword.UiGraphic;
			_swordHolder2.vectorGraphics = selectedSword.UiGraphic;
			_elementType.vectorGraphics = SwordCollection.Instance.GetIconOfType(selectedSword.ElementType);
			_elementType.color = SwordCollection.Instance.GetColorOfType(selectedSword.ElementType);
			_header.DynamicText = $"{selectedSword.Name} {Localizer.Localize("[magisword]")}";
		}
	}

	private void SetSwordAnalytics(Sword sword)
	{
		if (!_firstSkip)
		{
			_firstSkip = true;
		}
		else
		{
			_detailTrigger.Fire(sword, "ctn:surely_you_quest:sword detail");
		}
	}
}
