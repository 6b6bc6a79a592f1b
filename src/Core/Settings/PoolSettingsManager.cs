/*
 * ScriptableObject asset, created from the Settings menu, that holds a list of pool containers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Pool Setting")]
    public class PoolSettingsManager : ScriptableObject
    {
        public List<PoolsContainer> PoolsContainers;
    }
}
