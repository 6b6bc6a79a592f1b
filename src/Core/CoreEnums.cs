/*
 * Shared enums and small types for the game core: level themes as bit flags, pool, prefs, weapon,
 * hand and effect identifiers, input and scene choices, a serializable integer range, and an
 * abstract MonoBehaviour base for services. Members without explicit values are numbered by
 * declaration order from 0, so inserting or reordering shifts every later value.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Core
{
    [Flags]
    public enum LevelThemeType
    {
        Night = 1 << 1,
        Day = 1 << 2,
        /// <summary>
        /// All is 2 | 4 = 6, so it covers Night and Day but not Classic (1), and a Classic flag
        /// tested against All finds no match.
        /// </summary>
        All = 1 << 1 | 1 << 2,
        Classic = 1 << 0
    }

    public enum TargetType
    {
        Enemy,
        LootKey,
    }

    public class PoolEnums
    {
        public enum FX_SuperShoot
        {
            DefaultSuperShootEffect,
            ElectroSuperShootEffect,
            FrostSuperShootEffect,
            PoisonSuperShootEffect,
            CupidSuperShootEffect,
            NanoShootEffectNano,
        }
    }

    public enum PoolType
    {
        Default,
        Particle,
        FX_SuperShoot,
    }

    public enum PrefsKey
    {
        Level,
        XP,
        SelectedBowIndex,
        IsUseHaptic,
        SelectedHandIndex,
        SuperShootCount,
        DailyRewardIndex,
        LastDateClaimDailyReward,
        LootKey,
        RandomIndexGiftType,
        RateUsDateShow,
        IsTutorialLootKey,
    }

    public enum LevelType
    {
        Nan,
        Escape,
        Chase,
        Bonus,
        BonusWithCar,
        Default,
    }

    public enum TestEnemies
    {
        Nan,
        Stickman,
        Terminator,
    }

    public enum KillEffect
    {
        Default,
        Freese,
        Electro,
        Cupid,
        Poison,
        NANO,
    }

    public enum WeaponType
    {
        Knife,
        Bow,
        Shuriken,
    }

    public enum MovementTrafficType
    {
        Ladder,
        Fan,
        Zipline,
    }

    public enum HandsAnimationType
    {
        Idle,
        PrepareShoot,
        Shoot,
        Cool,
        Run1,
        Run2,
        ResetRun,
    }

    public enum ModifierLoopType
    {
        Incremental,
        Yoyo,
        Single,
    }

    public enum TutorialState
    {
        FirstShoot,
        FirstShootOnLevelWithCar,
    }

    public enum ShootingInputType
    {
        WithoutAim,
        AimBetweenCenterAndTap,
        AimTapPosition
    }

    public enum SkinPage
    {
        Bow,
        Hand
    }

    public enum UnlockGiftType
    {
        Force,
        RandomUnlock,
        Daily
    }

    public enum RewardedGiftType
    {
        Xp,
        RandomSkin,
        Key
    }

    public enum HandType
    {
        Default,
        Deadpool,
        Lizard,
        Butler,
        Squid,
        NANO,
    }

    [Serializable]
    public class MinMaxInt
    {
        public int Min;
        public int Max;
        public int Value;

        /// <summary>
        /// Random.Range with ints excludes its upper bound, so adding 1 makes max inclusive; the
        /// argument is used rather than the Max field, e.g. Min = 2 and max = 5 gives 2, 3, 4 or 5.
        /// </summary>
        public void SetRandom(int max) => Value = UnityEngine.Random.Range(Min, max + 1);
    }
    
    public enum LoadSceneResult
    {
        Success,
        Failed,
        Canceled
    }

    public enum ScenesName
    {
        Init,
        Game
    }

    /// <summary>
    /// Subclasses begin loading in StartLoad and answer IsLoaded; InitializeSettingsManager keeps a
    /// list of these as ServiceInitializers.
    /// </summary>
    public abstract class ServiceInitializer : MonoBehaviour
    {
        public abstract void StartLoad();
        public abstract bool IsLoaded();
    }
}
