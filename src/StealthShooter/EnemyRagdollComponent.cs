/*
 * Lets a body part reach its owning Enemy. The serialized EnemyBase is used when set; otherwise
 * the nearest EnemyBase on this object or its parents is looked up and stored before its Enemy is
 * read.
 */
using UnityEngine;

namespace StealthShooter
{
    public class EnemyRagdollComponent : MonoBehaviour
    {
        [SerializeField] private EnemyBase _enemyBase;
        public EnemyBase EnemyBase => _enemyBase;
        public Enemy Enemy
        {
            get
            {
                if (EnemyBase == null)
                {
                    GetEnemy();
                    return _enemyBase.Enemy;
                }

                return EnemyBase.Enemy;
            }
        }

        private void GetEnemy() 
        {
            _enemyBase = GetComponentInParent<EnemyBase>();
        }
      
    }
}
