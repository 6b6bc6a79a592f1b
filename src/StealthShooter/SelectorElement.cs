/*
 * One tile of the skin selector. Init binds a gift to the tile's label, icons and toggle and wires
 * its buttons back to the owning window. RefreshData redraws the lock overlays and outline from
 * the gift's current state. Subclasses decide Selected(), which drives both the outline and the
 * window's Equip button.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

namespace StealthShooter
{
    public class SelectorElement : MonoBehaviour
    {
        [SerializeField] protected Text _name;
        [SerializeField] protected Image[] _icons;
        [SerializeField] protected Toggle _toggle;
        [SerializeField] protected Image _outline;
        [SerializeField] protected Color _selectedColor;
        [SerializeField] protected GameObject _rewardedBlock;
        [SerializeField] protected Button _rewardedButton;
        [SerializeField] protected GameObject _closedParent;
        [SerializeField] protected GameObject _randomSkinClosed;
        [SerializeField] protected GameObject _questionClosed;
        protected int _giftIndex;

        public GameObject RewardedBlock => _rewardedBlock;
        public Toggle Toggle => _toggle;

        public int GiftIndex => _giftIndex;
        public GiftData GiftData { get; private set; }

        public virtual void Init(GiftData giftData, int giftIndex, ToggleGroup toggleGroup, SkinSelectorWindow selectorWindow)
        {
            GiftData = giftData;
            _giftIndex = giftIndex;
            _name.text = giftData.NameInUI;
            foreach (var icon in _icons)
            {
                icon.sprite = giftData.Icon;
            }

            // The colour is fixed once here, and RefreshData only switches the outline's
            // visibility.
            _outline.color = _selectedColor;
            _toggle.group = toggleGroup;
            // Only a switch to on reports to the window, so changing tiles within the group
            // notifies the window for the newly chosen tile alone.
            _toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    selectorWindow.SelectedElement(this);
                }
            });
            // When ShowRewarded invokes the callback, the gift is opened with reason ad_watch and
            // the whole page is redrawn so the overlays and the Equip button update.
            _rewardedButton.onClick.AddListener(() => AdvertisingManager.Instance.ShowRewarded(GiftData.AdRewardType, () =>
            {
                GiftData.SetOpen(ChangeCondition.ad_watch);
                selectorWindow.RefreshSelectedPage();
            }));
        }

        public virtual void RefreshData()
        {
            bool isOpened = GiftData.IsOpened();
            _closedParent.SetActive(!isOpened);
            _rewardedBlock.SetActive(!isOpened);
            // The random-unlock and daily overlays appear only on locked gifts of that unlock
            // type, while every locked gift shows the closed parent and rewarded block.
            _randomSkinClosed.SetActive(!isOpened && GiftData.UnlockType == UnlockGiftType.RandomUnlock);
            _questionClosed.SetActive(!isOpened && GiftData.UnlockType == UnlockGiftType.Daily);
            _outline.enabled = Selected();
        }

        public virtual bool Selected()
        {
            return false;
        }
    }
}
