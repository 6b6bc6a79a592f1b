/*
 * Represents one day slot in the daily reward list. Init labels it with its day number and either
 * the XP amount or the reward text; SetClaimed and SetCanClaim toggle the claimed overlay and
 * whether the background takes taps.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class DailyRewardElement :MonoBehaviour
    {
        [SerializeField] private Text _dayText;
        [SerializeField] private Text _rewardText;
        [SerializeField] private GameObject _claimedScreen;
        [SerializeField] private Image _claimBackground;

        [SerializeField] private int _index;
        [SerializeField] private DailyRewardData _data;

        public void Init(DailyRewardData data, int index)
        {
            _data = data;
            _index = index;
            _dayText.text = "Day " + _index;
            _rewardText.text = data.RewardType == DailyRewardType.Xp ? data.XpCount.ToString() : data.RewardText;
        }

        public void SetClaimed(bool isClaimed)
        {
            _claimedScreen.SetActive(isClaimed);
            // The claim background is hidden while the claimed overlay is shown, and the reverse.
            _claimBackground.enabled = !isClaimed;
        }
        
        public void SetCanClaim(bool isClaim)
        {
            // Only changes whether taps hit the background; visibility is left to SetClaimed.
            _claimBackground.raycastTarget = isClaim;
        }
    }
}
