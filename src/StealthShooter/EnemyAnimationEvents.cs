/*
 * Relays an animation event to the parent Enemy, losing the level only while that enemy exists and
 * is still alive.
 */
using UnityEngine;

namespace StealthShooter
{
    public class EnemyAnimationEvents : MonoBehaviour
    {
        private Enemy _enemy;

        void Start()
        {
            if(_enemy == null)
            {
                _enemy = GetComponentInParent<Enemy>();
            }
        }

        public void FailLevel()
        {
            if (_enemy != null && _enemy.IsLive) GameManager.Instance.LoseLevel();
        }
    }
}
