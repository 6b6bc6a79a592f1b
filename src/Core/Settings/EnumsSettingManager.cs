/*
 * Settings asset, made from the Create menu under the default name Settings, holding
 * EnumsContainer entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Enums Setting", fileName = "Settings", order = 0)]
    public class EnumsSettingManager : ScriptableObject
    {
        public List<EnumsContainer> EnumsContainers;
    }
}
