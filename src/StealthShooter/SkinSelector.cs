/*
 * Maps enum values to sets of visuals. SelectSkin turns on the visuals of entries matching the
 * type and turns off all others, returning the last match or default. GetSkinSelectorData returns
 * the first match without touching visuals, and DisableAll hides everything.
 */
using System;
using Core;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public class SkinSelector<T> where T : Enum
    {
        [SerializeField] private SkinSelectorData<T>[] _skinSelectorData;

        public SkinSelectorData<T> SelectSkin(T type)
        {
            SkinSelectorData<T> skinSelectorData = default;
            Array.ForEach(_skinSelectorData, skinData =>
            {
                if (skinData.Type.Equals(type)) skinSelectorData = skinData;
                // Visuals are toggled for every entry, whether it matches or not.
                skinData.Visuals.ForEach(visual => visual.SetActive(skinData.Type.Equals(type)));
            });
            return skinSelectorData;
        }

        public SkinSelectorData<T> GetSkinSelectorData(T type)
        {
            foreach (var skinData in _skinSelectorData)
            {
                if (skinData.Type.Equals(type))
                    return skinData;
            }

            return default;
        }

        public void DisableAll()
        {
            Array.ForEach(_skinSelectorData, skinData => skinData.Visuals.ForEach(visual => visual.SetActive(false)));
        }
    }
}
