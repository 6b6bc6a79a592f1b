/*
 * A serializable reward whose inspector fields depend on ChestRewardType. Claiming it grants XP
 * through RankController, then applies key or skin rewards by type.
 */
using System;
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public class RewardedGiftData
    {
        public bool IsBestReward;
        public RewardedGiftType ChestRewardType;

        [ShowIf("ChestRewardType", RewardedGiftType.Xp)]
        public int Xp;

        [ShowIf("ChestRewardType", RewardedGiftType.Xp)]
        public Sprite SpriteXp;

        [ShowIf("ChestRewardType", RewardedGiftType.RandomSkin)]
        public GiftData Gift;

        public MinMaxInt XpPlayerCount = new MinMaxInt();

        public Sprite Icon => ChestRewardType == RewardedGiftType.Xp ? SpriteXp : Gift?.Icon;

        public void SetReward(RewardedGiftType rewardType, int value)
        {
            ChestRewardType = rewardType;
            // The value goes into Xp for any type, and ClaimReward reads it as the key count for
            // Key rewards.
            Xp = value;
        }

        public void ClaimReward(ChangeCondition changeCondition)
        {
            // Xp counts only for Xp rewards, plus the larger of XpPlayerCount.Min and Value. For
            // example, Xp 50, Min 10 and Value 5 give 60.
            int xp = (ChestRewardType == RewardedGiftType.Xp ? Xp : 0) + Mathf.Max(XpPlayerCount.Min, XpPlayerCount.Value);
            if (xp > 0)
            {
                GameManager.Instance.RankController.AddXP(xp);
            }

            switch (ChestRewardType)
            {
                case RewardedGiftType.Key:
                    GameManager.Instance.LootKeysManager.AddKey(Xp);
                    break;
                case RewardedGiftType.RandomSkin:
                    // The set gift is used unless it is already opened; otherwise a random locked
                    // skin is requested, and a null result is skipped.
                    GiftData gift = Gift != null && !Gift.IsOpened() ? Gift : GameManager.Instance.GiftController.GetRandomLockedSkin();
                    gift?.SetOpen(changeCondition);
                    break;
            }
        }
    }
}
