/*
 * Spreads alerts among radio-carrying enemies. An enemy that survives a hit, or whose alert comes
 * from seeing a body, broadcasts its frequency and a position to each EnemyWithRadio in
 * EnemiesController's list. Receivers on a different frequency start a base alert toward that
 * position. Receivers on the same frequency whose type is WithRadio only turn to face the position
 * and play the radio effect.
 */
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class EnemyWithRadio : Enemy
    {
        [SerializeField] private int _radiofrequency;
        [SerializeField] private ParticleSystem _questionParticle;
        [SerializeField] private ParticleSystem _radioParticle;

        public override void Init()
        {
            base.Init();

            _enemyBase.SetEmotion(EnemyEmotion.Default);
        }
       
        private void ReceiveRadioWave(int radiofrequency , Vector3 moveTo, Enemy sender)
        {
            if(radiofrequency!=_radiofrequency)
            {
                base.StartAlert(moveTo, false, false);
            }
            if(radiofrequency==_radiofrequency)
            {
                if(_enemyType== EnemyType.WithRadio)
                {
                    // The position that is faced is the hit point when the broadcast came from a
                    // hit, and the sender's own position when it came from a sighted body.
                    transform.rotation = Quaternion.LookRotation(moveTo - transform.position);
                    _radioParticle.Play();
                }
            }
        }

        public override void Hit(KillEffect killEffect, GameObject hitRagdoll, Vector3 hitPosition, Vector3 ammoDiraction, Ammo ammo)
        {
            base.Hit(killEffect, hitRagdoll, hitPosition, ammoDiraction, ammo);
            // This is checked after base.Hit, so a shot that kills this enemy sends no broadcast.
            if (IsLive)
            {
                EnemiesController.Instance.AllEnemeis.ForEach(x => (x as EnemyWithRadio)?.ReceiveRadioWave(_radiofrequency, hitPosition, this));
            }
        }

        public override void StartAlert(Vector3 alertObjectPosition, bool isSeeBody, bool isInst)
        {
            base.StartAlert(alertObjectPosition, isSeeBody, isInst);
            if(isSeeBody)
            {
                EnemiesController.Instance.AllEnemeis.ForEach(x => (x as EnemyWithRadio)?.ReceiveRadioWave(_radiofrequency, transform.position, this));
                _questionParticle.Play();
            }
        }
    }
}
