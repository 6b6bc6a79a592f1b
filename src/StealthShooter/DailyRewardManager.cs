/*
 * Grants one reward per local calendar day from a cyclic list. The saved index selects today's
 * entry, which either adds multiplied XP or unlocks the listed bow and hand skins. The index then
 * advances with wraparound, and today's date is saved to block a second claim.
 */
using System;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class DailyRewardManager : MonoBehaviour
    {
        private const string DateFormat = "yyyy-MM-dd";

        [SerializeField] private DailyRewardData[] _dailyRewards;

        public DailyRewardData[] DailyRewards => _dailyRewards;
        public int ClaimedIndex => PrefsContainer.DailyRewardIndex - 1;
        /// <summary>
        /// Dates are compared as local yyyy-MM-dd strings, so claiming unlocks again after local
        /// midnight, not 24 hours after the last claim.
        /// </summary>
        public bool IsCanClaim => PrefsContainer.LastDateClaimDailyReward != DateTime.Now.ToString(DateFormat);

        public void DailyRewardClaimed(float multiplier)
        {
            if (!IsCanClaim)
            {
                return;
            }

            int index = PrefsContainer.DailyRewardIndex % _dailyRewards.Length;
            DailyRewardData data = _dailyRewards[index];
            GiftController giftController = GameManager.Instance.GiftController;
            switch (data.RewardType)
            {
                case DailyRewardType.Xp:
                    // The product is truncated: 15 XP with a 1.5 multiplier gives 22.
                    GameManager.Instance.RankController.AddXP((int)(data.XpCount * multiplier));
                    break;
                case DailyRewardType.Skins:
                    if (data.Bow != KillEffect.Default)
                    {
                        giftController.GetBowData(data.Bow).SetOpen(ChangeCondition.daily_bonus);
                    }
                    if (data.Hands != HandType.Default)
                    {
                        giftController.GetHandData(data.Hands).SetOpen(ChangeCondition.daily_bonus);
                    }
                    break;
            }

            // With 7 rewards, claiming index 6 saves 0, so the cycle restarts.
            PrefsContainer.DailyRewardIndex = (index + 1) % _dailyRewards.Length;
            PrefsContainer.LastDateClaimDailyReward = DateTime.Now.ToString(DateFormat);
        }
    }
}
