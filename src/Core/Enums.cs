/*
 * Groups shared enums in the Core namespace: animator parameter and blend tree kinds, enemy types,
 * animations and emotions, car follow, arrival and destruction modes, and reward, chest, axis and
 * haptic kinds.
 */
using UnityEngine;

namespace Core
{
    public enum AnimatorParamType { Float, Int, Bool, Trigger }
    /// <summary>
    /// Leading underscores are needed because C# identifiers cannot begin with a digit.
    /// </summary>
    public enum BlendTreeType { _1D, _2D }

    public enum EnemyType
    {
        Simple,
        WithButton,
        NightVision,
        Armored,
        WithRadio,
        InCar,
        Bonus,
        BonusExplosion
    }

    public enum EnemyAnimationType
    {
        Idle,
        Walk,
        Run,
        AlertSeesBody,
        AlertSeesEnemy,
        Turn,
        PushingButton,
        PressBelly,
        Cupid,
        SittingIdle,
        SittingIdleRight,
        SittingIdleLeft
    }

    public enum EnemyModiffire
    {
        Rotator,
        Movement,
        LoveDance
    }

    public enum EnemyIntAnimation
    {
        IndexLoveDance
    }
    public enum CarFollowType { Nan, Position, Transform, DynamicPoint }
    /// <summary>
    /// Values run 0 to 3, so StopAndCallback is 3, equal to Stop | Callback, though the enum has no
    /// Flags attribute.
    /// </summary>
    public enum CarCompleteDestinationType { Nan, Stop, Callback, StopAndCallback }
    public enum EnemyEmotion { Default, SeeBody, Alert, Dead }
    public enum CarDestructionType { Smoke, BrokenWheels, Spin, Explosion, Kill }
    public enum DailyRewardType { Xp, Skins }
    public enum ChestAnimationTrigger { Void, Show, Open }
    public enum Axis { X, Y, Z }
    public enum TapticType { Impact, Success, Error, Warning, Selection }
}
