using Core;
using System;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace StealthShooter
{
    public class EnemyWithButton : Enemy
    {
        [SerializeField]
        private FillTimer _fillTimer;

        /// <summary>
        /// Seeing damage starts the fill timer instead of alerting at once, and
        /// Alert runs only when the timer completes.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _enemyBase.SetEmotion(EnemyEmotion.Default);
            _fillTimer.Init(Alert);
        }

        public override void StartAlert(Vector3 alertObjectPosition, bool isSeeBody, bool isInst)
        {
            _fillTimer.StartFill(isInst);
            
        }

        /// <summary>
        /// The timer is stopped before the base kill so a dead guard cannot still raise the alarm
        /// when the fill completes.
        /// </summary>
        public override void Kill(bool isKilledByPlayer)
        {
            _fillTimer.StopFill();
            base.Kill(isKilledByPlayer);
        }
    }
}
