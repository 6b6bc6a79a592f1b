/*
 * Declares sound identifiers for kill effects, enemy car destruction, start alerts, main-car hits,
 * gameplay events and sound categories.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Has six members like KillEffect but in another order and spelling: Electro is 2 in
    /// KillEffect and 1 here, so casting between them by number does not match names.
    /// </summary>
    public enum SoundKillEffect
    {
        Default,
        Electro,
        Frost,
        Poison,
        Cupid,
        Nano
    }

    public enum SoundEnemyCarDestruction
    {
        Smoke,
        BrokenWheels,
        Spin,
        Explosion
    }

    public enum SoundStartAlert
    {
        Scream1,
        Scream2,
        Scream3,
    }

    public enum SoundHitWithMainCar
    {
        Hit1,
        Hit2
    }

    public enum SoundGameplay
    {
        OffCamera,
        SpawnCar,
        HitCar,
        HitGround,
        Win,
        Lose,
        Alarm,
        ChargeSuperShoot,
        Radio,
        CameraAlarm,
        LootKey,
        Chest,
        GiftOpen
    }

    public enum SoundType
    {
        Sound,
        Music,
        Master,
        None,
    }
}
