/*
 * Pop-up window for choosing and equipping bow and hand skins. Init builds one tile per gift and
 * SelectPage shows one kind of tile. RefreshSelectedPage redraws the tiles and re-picks the
 * highlighted one, which SelectedElement records and shows in the Equip button. SetShow fades the
 * window in on the last page or fades it out. Init must run before SetShow, because page selection
 * walks the tile array.
 */
using System.Collections.Generic;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

namespace StealthShooter
{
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

        private SelectorElement[] _selectorElements;
        /// <summary>
        /// The tile the player last chose. When it is null, the refresh falls back to whichever
        /// visible tile is currently equipped.
        /// </summary>
        private SelectorElement _selectedSelector;

        public SkinPage LastPage { get; private set; }

        public void Init()
        {
            // Tiles and listeners are built only once, and later calls return here.
            if (_selectorElements != null)
            {
                return;
            }

            GiftController giftController = GameManager.Instance.GiftController;
            List<SelectorElement> selectorElements = new List<SelectorElement>();
            // Bow tiles come first and hand tiles after, each kind indexed from zero, all in one
            // toggle group so turning one on turns the others off.
            for (int i = 0; i < giftController.BowWithEffectDatas.Length; i++)
            {
                BowSelectorElement element = Instantiate(_bowSelectorElementPrefab, _selectorsParent);
                element.Init(giftController.BowWithEffectDatas[i], i, _toggleGroup, this);
                selectorElements.Add(element);
            }

            for (int i = 0; i < giftController.HandGiftDatas.Length; i++)
            {
                HandSelectorElement element = Instantiate(_handSelectorElementPrefab, _selectorsParent);
                element.Init(giftController.HandGiftDatas[i], i, _toggleGroup, this);
                selectorElements.Add(element);
            }

            _selectorElements = selectorElements.ToArray();

            _bowPageSelect.onClick.AddListener(() => SelectPage(SkinPage.Bow));
            _handPageSelect.onClick.AddListener(() => SelectPage(SkinPage.Hand));
            _closeButton.onClick.AddListener(() => SetShow(false));
            _backgroundButton.onClick.AddListener(() => SetShow(false));
            _selectButton.onClick.AddListener(EquipSelected);
        }

        private void SelectPage(SkinPage skinPage)
        {
            LastPage = skinPage;
            _skinsButtonGroup.SelectButton(skinPage == SkinPage.Bow ? _bowPageSelect : _handPageSelect);
            _title.text = skinPage.ToString();
            foreach (var element in _selectorElements)
            {
                // A tile shows when its kind matches the page: a hand tile on the Hand page gives
                // false == false, so it shows. Any page other than Bow shows only hand tiles.
                element.gameObject.SetActive(element is BowSelectorElement == (skinPage == SkinPage.Bow));
            }

            GameManager.Instance.GiftController.SetNewItems(skinPage, false);
            // Clearing the choice makes the refresh below highlight the equipped tile of the new
            // page.
            _selectedSelector = null;
            RefreshSelectedPage();
        }

        public void RefreshSelectedPage()
        {
            foreach (var element in _selectorElements)
            {
                element.RefreshData();
            }

            SelectorElement selected = _selectedSelector;
            if (selected == null)
            {
                // Only active tiles are searched, so the equipped gift of the hidden page is never
                // picked.
                selected = System.Array.Find(_selectorElements, element => element.gameObject.activeSelf && element.Selected());
            }

            if (selected != null)
            {
                // Setting isOn can already reach SelectedElement through the toggle listener. The
                // direct call still updates the Equip button when the toggle was already on and no
                // change event fires.
                selected.Toggle.isOn = true;
                SelectedElement(selected);
            }
        }

        public void SelectedElement(SelectorElement selectorElement)
        {
            _selectedSelector = selectorElement;
            // Equip is offered only for a tile that is not already equipped. Whether it is
            // unlocked is checked later, in EquipSelected.
            UpdateEquipButton(!selectorElement.Selected());
        }

        public void EquipSelected()
        {
            // Locked gifts are ignored. After equipping, the refresh turns the button to Equipped.
            if (_selectedSelector != null && _selectedSelector.GiftData.IsOpened())
            {
                _selectedSelector.GiftData.Equip();
                RefreshSelectedPage();
            }
        }

        private void UpdateEquipButton(bool isNewEquip)
        {
            _selectButton.interactable = isNewEquip;
            _selectButtonText.text = isNewEquip ? "Equip" : "Equipped";
            _selectButtonImage.color = isNewEquip ? _equipColor : _equippedColor;
        }

        public void SetShow(bool isShow)
        {
            // Killing running fades lets a show interrupt a hide, so a pending hide cannot
            // deactivate a window that was just reopened.
            _menuCanvasGroup.DOKill();
            _backgroundCanvasGroup.DOKill();
            if (isShow)
            {
                gameObject.SetActive(true);
                SelectPage(LastPage);
                _menuCanvasGroup.DOFade(1f, 0.3f).From(0f);
                _backgroundCanvasGroup.DOFade(1f, 0.3f).From(0f);
            }
            else
            {
                _menuCanvasGroup.DOFade(0f, 0.3f);
                // Only the background fade deactivates the object, once its 0.3 second fade ends.
                _backgroundCanvasGroup.DOFade(0f, 0.3f).OnComplete(() => gameObject.SetActive(false));
            }
        }
    }
}
