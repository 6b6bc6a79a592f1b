/*
 * Stores tutorial progress in PlayerPrefs and asks TargetsManager to mark enemies and loot keys.
 * Each TutorialState gets its own key built from its enum name, while the enemy-target step uses a
 * single TargetKill key.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class TutorialController : MonoBehaviour
    {
        [SerializeField] private int _superShootTutorialIndex;
        [SerializeField] private int _tutorialsCount;

        public int SuperShootTutorialIndex => _superShootTutorialIndex;
        public int TutorialsCount => _tutorialsCount;
        /// <summary>
        /// True until a marked enemy's kill callback has stored TargetKill.
        /// </summary>
        public bool IsNeedEnemyTargets => !PlayerPrefs.HasKey("TargetKill");

        public Action OnTutorialCompleted;
         
        public void EnableEnemiesTargets(List<Enemy> enemies, Action onKilledEnemy, bool isDisableAfterKill = true)
        {
            foreach (var enemy in enemies)
            {
                GameManager.Instance.TargetsManager.EnableEnemyTarget(enemy, () =>
                {
                    // The callback is registered separately for each enemy, so OnTutorialCompleted
                    // is raised on every call, not only the first.
                    onKilledEnemy();
                    PlayerPrefs.SetInt("TargetKill", 1);
                    OnTutorialCompleted?.Invoke();
                }, isDisableAfterKill);
            }
        }
        
        public void EnableLootKeysTargets(List<KeyCage> lootKeys)
        {
            foreach (var key in lootKeys)
            {
                var target = GameManager.Instance.TargetsManager.EnableTarget(key.transform, TargetType.LootKey, Vector3.zero);
                // Each key's target is removed when that key's cage opens.
                key.OnKeyOpen(_ => GameManager.Instance.TargetsManager.DisableTarget(target, TargetType.LootKey));
            }
        }

        public static bool IsComplete(TutorialState tutorialState)
        {
            return PlayerPrefs.HasKey(GetKeyName(tutorialState));
        }

        public static void SetComplete(TutorialState tutorialState)
        {
            PlayerPrefs.SetInt(GetKeyName(tutorialState), 1);
        }

        private static string GetKeyName(TutorialState tutorialState)
        {
            // Each enum value gets its own key, and IsComplete checks only whether that key
            // exists, not the value stored in it.
            return "TutorialState_" + tutorialState;
        }
    }
}
