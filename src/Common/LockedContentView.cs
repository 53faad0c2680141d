/*
 * Shows a locked-content hint by writing it into the text field and making this object's Page the
 * current page of its PageGroup; Hide hides every page in the group.
 */
using CalvaVan.UI;

using UnityEngine;

using TMPro;

namespace Common
{
    public class LockedContentView : MonoBehaviour
    {
        [SerializeField]
        private PageGroup _pageGroup = null;

        [SerializeField]
        private TextMeshProUGUI _hintText = null;

        public void ShowLockedView(string hint)
        {
            _hintText.text = hint;
            _pageGroup.SetCurrentPage(GetComponent<Page>());
        }

        public void Hide()
        {
            _pageGroup.HideAll();
        }
    }
}
