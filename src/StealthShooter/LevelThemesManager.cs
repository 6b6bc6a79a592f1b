/*
 * Looks up theme data for a level type and theme from an Odin-serialized dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    public class LevelThemesManager : SerializedMonoBehaviour
    {
        [SerializeField] private Dictionary<Core.LevelType, LevelThemeData[]> _levelDatas;

        public LevelThemeData GetTheme(Core.LevelType levelType, Core.LevelThemeType levelThemeType)
        {
            LevelThemeData[] datas = _levelDatas[levelType];

            // Throws if the level type is missing or no entry has the requested theme.
            return datas.First(data => data.Theme == levelThemeType);
        }
    }
}
