/*
 * Pairs a modifier kind with inspector references to a rotator and a movement component, and
 * GetIEnemyModifire returns the reference that matches the kind.
 */
using Core;
using UnityEngine;

namespace StealthShooter
{
    [System.Serializable]
    public class EnemyModiffiresData
    {
        public EnemyModiffire EnemyModiffire;
        public EnemyRotator EnemyRotator;
        public EnemyMovement EnemyMovement;

        private string modiffireName => EnemyModiffire.ToString();

        /// <summary>
        /// Returns null for a modifier kind that has no class (LoveDance).
        /// </summary>
        public IEnemyModifier GetIEnemyModifire()
        {
            // The reference for the kind not selected is ignored, even when it is assigned in the
            // inspector.
            return EnemyModiffire switch
            {
                Core.EnemyModiffire.Rotator => EnemyRotator,
                Core.EnemyModiffire.Movement => EnemyMovement,
                _ => null
            };
        }
    }
}
