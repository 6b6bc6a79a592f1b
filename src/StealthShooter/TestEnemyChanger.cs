/*
 * Swaps an enemy's character material by test kind. SetTest finds the first matching entry,
 * applies its material at once, and subscribes to OnKilled so the death material is applied later.
 */
using System;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class TestEnemyChanger : MonoBehaviour
    {
        [SerializeField] private TestEnemyData[] _testEnemyDatas;

        public void SetTest(TestEnemies testEnemies , Enemy enemy)
        {
            int index = Array.FindIndex(_testEnemyDatas, x => x.TestEnemies == testEnemies);
            if (index < 0)
                return;

            var testEnemyData = _testEnemyDatas[index];
            testEnemyData.Character.material = testEnemyData.Material;
            enemy.OnKilled += (_, _) => testEnemyData.Character.material = testEnemyData.MaterialAfterDeath;
        }
    }
}
