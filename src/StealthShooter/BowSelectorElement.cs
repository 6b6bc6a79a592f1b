/*
 * Selector tile for one bow gift, exposing an inspector-assigned KillEffect and a bow-specific
 * selection check on top of the shared tile behaviour.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class BowSelectorElement : SelectorElement
    {
        [SerializeField] private KillEffect _killEffect;

        public KillEffect KillEffect => _killEffect;

        public override void Init(GiftData giftData, int giftIndex, ToggleGroup toggleGroup, SkinSelectorWindow selectorWindow)
        {
            base.Init(giftData, giftIndex, toggleGroup, selectorWindow);
        }

        public override bool Selected()
        {
            // True only while the controller's selected bow data is this tile's gift.
            return GameManager.Instance.GiftController.SelectedBowEffectData == GiftData;
        }
    }
}
