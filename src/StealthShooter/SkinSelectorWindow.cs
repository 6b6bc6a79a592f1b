using Core;
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

namespace StealthShooter
{
    /// <summary>
    /// Holds the prefabs for both pages and one ToggleGroup, so that only one grid entry is toggled
    /// at a time.
    /// </summary>
    public class SkinSelectorWindow : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _menuCanvasGroup;
        [SerializeField] private SkinsButtonGroup _skinsButtonGroup;
        [SerializeField] private ToggleGroup _toggleGroup;
        [SerializeField] private Text _title;
        [SerializeField] private Button _bowPageSelect;
        [SerializeField] private Button _handPageSelect;
        [SerializeField] private Button _backgroundButton;
        [SerializeField] private CanvasGroup _backgroundCanvasGroup;
        [SerializeField] private RectTransform _menu;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _selectButton;
        [SerializeField] private Text _selectButtonText;
        [SerializeField] private Image _selectButtonImage;
        [SerializeField] private Color _equipColor;
        [SerializeField] private Color _equippedColor;
        [SerializeField] private BowSelectorElement _bowSelectorElementPrefab;
        [SerializeField] private HandSelectorElement _handSelectorElementPrefab;
        [SerializeField] private Transform _selectorsParent;

        /// <summary>
        /// Typed as the base class so that one array can hold entries from either page.
        /// </summary>
        private SelectorElement[] _selectorElements;
        /// <summary>
        /// The entry most recently picked in the grid. Callers should treat it as possibly null
        /// before the first pick.
        /// </summary>
        private SelectorElement _selectedSelector;

        /// <summary>
        /// Only this window can change LastPage, and other code can only read it.
        /// </summary>
        public SkinPage LastPage { get; private set; }

        public void Init()
        {
        }

        private void SelectPage(SkinPage skinPage)
        {
        }

        public void RefreshSelectedPage()
        {
        }

        public void SelectedElement(SelectorElement selectorElement)
        {
        }

        public void EquipSelected()
        {
        }

        private void UpdateEquipButton(bool isNewEquip)
        {
        }

        public void SetShow(bool isShow)
        {
        }
    }
}
