/*
 * Selector tile for one hand gift, exposing an inspector-assigned HandType and a hand-specific
 * selection check on top of the shared tile behaviour.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class HandSelectorElement : SelectorElement
    {
        [SerializeField] private HandType _handType;

        public HandType HandType => _handType;

        public override void Init(GiftData giftData, int giftIndex, ToggleGroup toggleGroup, SkinSelectorWindow selectorWindow)
        {
            base.Init(giftData, giftIndex, toggleGroup, selectorWindow);
        }

        public override bool Selected()
        {
            // True only while the controller's selected hand data is this tile's gift.
            return GameManager.Instance.GiftController.SelectedHandGiftData == GiftData;
        }
    }
}
