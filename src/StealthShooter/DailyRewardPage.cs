/*
 * Builds the daily reward list from the children of _rewardsParent and marks claimed days every
 * time the page is enabled. Any of three buttons claims the current reward and hides the page.
 * Init must run before the page is first enabled, since OnEnable reads the list it fills.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class DailyRewardPage :MonoBehaviour
    {
        [SerializeField] private Transform _rewardsParent;
        [SerializeField] private RewardButton _rewardButton;
        [SerializeField] private Button _claimButton;
        [SerializeField] private Button _returnButton;
        
        private List<DailyRewardElement> _dailyRewardElements;
        
        public void Init()
        {
            _dailyRewardElements = new List<DailyRewardElement>();
            for (int i = 0; i < _rewardsParent.childCount; ++i)
            {
                // Child i is paired with DailyRewards[i] by position and numbered i + 1, so a
                // child without the component still uses up its data entry and day number.
                if (_rewardsParent.GetChild(i).TryGetComponent(out DailyRewardElement reward))
                {
                    reward.Init(GameManager.Instance.DailyRewardManager.DailyRewards[i], i + 1);
                    _dailyRewardElements.Add(reward);
                }
            }

            _claimButton.onClick.AddListener(()=>ClaimReward());
            // The rewarded ad claims with a multiplier of 2, while the claim and return buttons
            // use the default of 1.
            _rewardButton.OnRewarded.AddListener(() => ClaimReward(2));
            _returnButton.onClick.AddListener(() => ClaimReward());
        }

        private void OnEnable()
        {
            int counter = 0;
            for (int i = 0; i < _dailyRewardElements.Count; ++i)
            {
                _dailyRewardElements[i].SetClaimed(false);
                // Elements at or below ClaimedIndex count as claimed. For example, ClaimedIndex 2
                // marks elements 0 to 2 and gives counter 3, so element 3 (Day 4) becomes
                // claimable; with ClaimedIndex -1, element 0 is the claimable one.
                if (GameManager.Instance.DailyRewardManager.ClaimedIndex >= i)
                {
                    _dailyRewardElements[i].SetClaimed(true);
                    counter++;
                }
            }

            _dailyRewardElements[counter].SetCanClaim(true);
        }

        private void ClaimReward(float multiplier = 1)
        {
            GameManager.Instance.DailyRewardManager.DailyRewardClaimed(multiplier);
            GameManager.Instance.TapToStart.RefreshPage();
            AudioManager.Instance.PlaySound(SoundGameplay.GiftOpen);
            gameObject.SetActive(false);
        }
    }
}
