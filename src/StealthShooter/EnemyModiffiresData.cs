using Core;
using UnityEngine;

namespace StealthShooter
{
    /// <summary>
    /// Inspector bundle linking a modifier component with the rotator and movement it drives.
    /// </summary>
    [System.Serializable]
    public class EnemyModiffiresData
    {
        public EnemyModiffire EnemyModiffire;
        public EnemyRotator EnemyRotator;
        public EnemyMovement EnemyMovement;

        private string modiffireName => EnemyModiffire.ToString();

        /// <summary>
        /// Returns null if the modifier object has no IEnemyModifier component; throws if
        /// EnemyModiffire is unassigned.
        /// </summary>
        public IEnemyModifier GetIEnemyModifire()
        {
            return EnemyModiffire switch
            {
                Core.EnemyModiffire.Rotator => EnemyRotator,
                Core.EnemyModiffire.Movement => EnemyMovement,
                _ => null
            };
        }
    }
}
