using System;
using StealthShooter.Core;
using UnityEngine;

namespace StealthShooter
{
    public class TestEnemyChanger : MonoBehaviour
    {
        [SerializeField] private TestEnemyData[] _testEnemyDatas;

        public void SetTest(TestEnemies testEnemies , Enemy enemy)
        {
            // An enemy whose test type has no matching entry is left unhooked.
            var testEnemyData = Array.Find(_testEnemyDatas, x => x.TestEnemies == testEnemies);
            if (testEnemyData == null)
                return;

            // The handler runs once per death; it clears the data's listeners so a later enemy
            // sharing the entry does not fire them again.
            enemy.onKilled.AddListener((isKilledByPlayer, killedEnemy) =>
            {
                testEnemyData.OnEnemyDied.Invoke();

                if (isKilledByPlayer)
                    testEnemyData.OnEnemyKilledByPlayer?.Invoke();

                testEnemyData.OnEnemyDied.RemoveAllListeners();
                // Unlike the null-conditional invoke above, this throws if OnEnemyKilledByPlayer
                // is null.
                testEnemyData.OnEnemyKilledByPlayer.RemoveAllListeners();

                foreach (var modData in testEnemyData.EnemyMods)
                {
                    // Unsubscribes the dead enemy's patrol end from each modifier so it no longer
                    // receives patrol callbacks.
                    modData.EnemyModiffire.OnEndPatrol -= killedEnemy.PatrollingManager.EndPatrol;
                }
            });
        }
    }
}
