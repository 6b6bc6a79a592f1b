using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    /// <summary>
    /// Grid entry on the hand-style page. The HandType set in the inspector identifies which hand
    /// style this entry represents.
    /// </summary>
    public class HandSelectorElement : SelectorElement
    {
        [SerializeField] private HandType _handType;

        public HandType HandType => _handType;

        public override void Init(GiftData giftData, int giftIndex, ToggleGroup toggleGroup, SkinSelectorWindow selectorWindow)
        {
        }

        /// <summary>
        /// As written, this always returns false, so callers never see this entry as selected.
        /// </summary>
        public override bool Selected()
        {
            return false;
        }
    }
}
