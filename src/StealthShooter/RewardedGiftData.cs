using System;
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    /// <summary>
    /// A reward entry. Odin only shows the fields that match ChestRewardType.
    /// </summary>
    [Serializable]
    public class RewardedGiftData
    {
        public bool IsBestReward;
        public RewardedGiftType ChestRewardType;

        [ShowIf("ChestRewardType", RewardedGiftType.XP)]
        public int Xp;

        [ShowIf("ChestRewardType", RewardedGiftType.XP)]
        public Sprite SpriteXp;

        [ShowIf("ChestRewardType", RewardedGiftType.Gift)]
        public GiftData Gift;

        public void ClaimReward(ChangeCondition changeCondition)
        {
        }
    }
}
