using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    /// <summary>
    /// One day's cell in the daily reward list; the day label is 1-based because the page passes i
    /// + 1.
    /// </summary>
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
            _dayText.text = SharedStrings.Day + _index;
            // Only coin, skin and emotion rewards get text; any other data type leaves the reward
            // text as it was.
            if (data is CoinDailyRewardData)
            {
                CoinDailyRewardData coinData = data as CoinDailyRewardData;
                _rewardText.text = coinData.Amount.ToString();
            }
            else if (data is SkinDailyRewardData)
            {
                SkinDailyRewardData skinData = data as SkinDailyRewardData;
                _rewardText.text = skinData.Item.ToString();
            }
            else if (data is EmotionDailyRewardData)
            {
                EmotionDailyRewardData emotionDailyRewardData = data as EmotionDailyRewardData;
                _rewardText.text = emotionDailyRewardData.EmotionName;
            }
        }

        public void SetClaimed(bool isClaimed)
        {
            _claimedScreen.SetActive(isClaimed);
            // A claimed day hides its background, so it cannot also act as a claim target.
            _claimBackground.enabled = !isClaimed;
        }
        
        public void SetCanClaim(bool isClaim)
        {
            // Only the raycast target changes here, so the cell can show as claimable without
            // becoming a click target.
            _claimBackground.raycastTarget = isClaim;
        }
    }
}
