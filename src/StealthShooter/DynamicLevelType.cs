/*
 * Wraps an optional LevelBase, deriving level type, bonus status, car check and theme from it,
 * with a default level type and the Classic theme when none is given.
 */
using System;

namespace StealthShooter
{
    [Serializable]
    public struct DynamicLevelType
    {
        public Core.LevelType LevelType { get; private set; }
        public LevelBase LevelBase { get; private set; }
        public bool IsBonusLevel => LevelBase != null;
        public bool IsLevelWithCar => LevelBase is LevelWithCar;
        public Core.LevelThemeType Theme => LevelBase ? LevelBase.Theme : Core.LevelThemeType.Classic;

        public DynamicLevelType(LevelBase levelBase)
        {
            LevelType = levelBase ? levelBase.LevelType : new Core.LevelType();
            LevelBase = levelBase;
        }

        public T GetLevel<T>() where T : LevelBase
        {
            // Returns null when the level is absent or is not of type T.
            return LevelBase as T;
        }
    }
}
