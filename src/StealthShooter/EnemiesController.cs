/*
 * Single shared registry of enemies that can alert every living enemy that is not already alerted
 * toward one position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StealthShooter
{
    public class EnemiesController
    {
        public static EnemiesController Instance { get; } = new();

        public List<Enemy> AllEnemeis { get; } = new();

        public void RegistreEnemy(Enemy enemy)
        {
            // Destroyed Unity objects compare equal to null, so they are purged first; duplicate
            // registrations are skipped.
            AllEnemeis.RemoveAll(x => x == null);
            if (!AllEnemeis.Contains(enemy))
                AllEnemeis.Add(enemy);
        }

        public void UnregistreEnemy(Enemy enemy)
        {
            AllEnemeis.Remove(enemy);
        }

        public void AlertAllEnemies(Vector3 alertPosition)
        {
            // The loop walks a copy, so StartAlert can change the list without breaking it.
            foreach (var enemy in AllEnemeis.ToArray())
            {
                if (enemy != null && enemy.IsLive && !enemy.IsAlert)
                    enemy.StartAlert(alertPosition, false);
            }
        }
    }
}
