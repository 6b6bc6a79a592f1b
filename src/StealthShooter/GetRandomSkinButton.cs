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
            _onClickRewardedAd = RandomizeSkin;
        }

        protected void OnEnable()
        {
            // When IsGetted is set, enabling the button picks a new random gift.
            if (StorageManager.Instance.IsGetted == true)
            {
                RandomizeSkin();
            }
        }

        protected override void SetActiveLoading(bool isActive)
        {
            base.SetActiveLoading(isActive);
            
            _giftIcon.enabled = !isActive;
            _backgrounNoRewarded.SetActive(!isActive);
            // This path into the prefab's children must match its hierarchy, or GetChild throws.
            ButtonTransform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(!isActive);
        }

        private void RandomizeSkin()
        {
            DailyRewardsStorage dailyRewardStorage = StorageManager.Instance.DailyRewardStorage;
            // Picks uniformly among all gifts, as the upper bound of Random.Range(int, int) is
            // exclusive; an empty Gifts array would throw.
            _gift = dailyRewardStorage.Data.Gifts[Random.Range(0, dailyRewardStorage.Data.Gifts.Length)];
            
            ApproveBehaviour approveBehaviour = _gift.Approve();
        }
    }
}
