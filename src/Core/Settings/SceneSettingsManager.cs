/*
 * Settings asset holding a list of scene names, an IsLoadInitialScene flag, and the ScenesName
 * value, Init or Game, chosen for after initialization.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Scene Setting", fileName = "Settings", order = 0)]
    public class SceneSettingsManager : ScriptableObject
    {
        public List<string> SceneNames;
        [Space]
        public bool IsLoadInitialScene;
        public ScenesName LoadSceneAfterInitialize;
    }
}
