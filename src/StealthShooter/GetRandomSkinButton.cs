/*
 * Rewarded-ad button that opens the gift page with a random locked skin after the ad pays out. It
 * has the bow selector refresh its page when that gift page closes. While loading, it hides the
 * gift icon, the no-reward background and one nested child.
 */
using Core;
using Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class GetRandomSkinButton : RewardButton
    {
        [SerializeField] private GameObject _videoIcon;
        [SerializeField] private UiFader _backgrounNoRewarded;
        [SerializeField] private Image _giftIcon;
        
        private GiftData _gift;
        
        protected void Start()
        {
            // RandomizeSkin is assigned to the inherited _onClickRewardedAd delegate.
            _onClickRewardedAd = RandomizeSkin;
        }

        protected override void SetActiveLoading(bool isActive)
        {
            base.SetActiveLoading(isActive);
            
            _giftIcon.enabled = !isActive;
            _backgrounNoRewarded.SetActive(!isActive);
            transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(!isActive);
        }

        private void RandomizeSkin()
        {
            _gift = GameManager.Instance.GiftController.GetRandomLockedSkin();
            // GetRandomLockedSkin can return null, and then nothing is opened.
            if (_gift != null)
            {
                GameManager.Instance.ClaimGiftPage.Activate(_gift);
                // Subscribed after Activate; because ClaimGiftPage clears OnClaim on close, this
                // refresh runs for this one gift only.
                GameManager.Instance.ClaimGiftPage.OnClaim += GameManager.Instance.TapToStart.BowSelectorWindow.RefreshSelectedPage;
            }
        }
    }
}
