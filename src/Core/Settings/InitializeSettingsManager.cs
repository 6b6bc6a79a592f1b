/*
 * Settings asset of on/off flags named InputController, TapticManager, MonoUpdator and
 * NetworkConnection, plus a cheat manager flag, its prefab and a build-inclusion flag.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Core.Settings
{
    [CreateAssetMenu(menuName = ConstCore.MENU_ROOT + "Create Initialize Setting", fileName = "Settings", order = 0)]
    public class InitializeSettingsManager : ScriptableObject
    {
        public bool InputController;
        public bool TapticManager;
        public bool MonoUpdator;
        public bool NetworkConnection;
        
        [Space]
        public bool CheatManager;
        public CheatManager CheatManagerPrefab;
        public bool IsIncludeCheatManagerInBuild;
        
        /// <summary>
        /// Each entry is a ServiceInitializer, so it offers StartLoad and IsLoaded.
        /// </summary>
        [Space] public List<ServiceInitializer> ServiceInitializers;
    }
}
