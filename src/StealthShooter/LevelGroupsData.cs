/*
 * Holds an array of levels and looks up positions in it, treating a null array as empty.
 */
using System;

namespace StealthShooter
{
    [Serializable]
    public struct LevelGroupsData
    {
        public LevelBase[] Levels;
        public float[] FillsByIndex;

        public int LevelsCount => Levels != null ? Levels.Length : 0;

        /// <summary>
        /// Caps the number at the level count, so 7 with 5 levels gives 5.
        /// </summary>
        public int GetLevelIndex(int levelNumber) => Math.Min(levelNumber, LevelsCount);

        public int GetPassedLevelsCount() => LevelsCount;

        public int IndexOfLevel(string guid)
        {
            if (Levels == null || Levels.Length == 0) return 0;

            for (var i = 0; i < Levels.Length; i++)
            {
                var levelBase = Levels[i];

                if (levelBase && levelBase.GUID == guid)
                    return i;
            }

            // A GUID that is not found yields 0, the same as the first level's index.
            return 0;
        }
    }
}
