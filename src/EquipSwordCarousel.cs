/*
 * While the tutorial index is below 2, narrows the carousel to the one sword tagged "accordion",
 * if present, before building items.
 */
using System.Linq;
using SyradexSword;

public class EquipSwordCarousel : SwordCarousel {
    protected override void CreateItems() {
        if (Player.Instance.TutorialIndex < 2) {
            Sword sword = _swords.FirstOrDefault(s => s.Tag == "accordion");
            if (sword) {
                _swords = new System.Collections.Generic.List<Sword> { sword };
            }
        }

        base.CreateItems();
    }
}
