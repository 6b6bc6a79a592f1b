/*
 * Extends the base Enemy with optional skin randomisation and a kill entry point used for a whole
 * car. Init runs the base setup first and then, if the random flag is set, hands itself to the
 * skin randomizer. KillInCar logs a message and forwards to Kill, which in turn defers entirely to
 * the base class.
 */
using Core;
using UnityEngine;
using DG.Tweening;
using RootMotion.FinalIK;

namespace StealthShooter
{
    /// <summary>
    /// A guard that rides in a car; only Kill behaviour differs from the base Enemy, and Update
    /// is left empty.
    /// </summary>
    public class EnemyInCar : Enemy
    {
        [SerializeField] private bool _isUseRandom;
        [SerializeField] private bool _isExplosionEnemy;
        [SerializeField] private ParticleSystem _explosionParticle;
        [SerializeField] private GameObject _normalBalloon;
        [SerializeField] private GameObject _destrctedBalloon;
        [SerializeField, Space(5)] private FullBodyBipedIK _fullBodyBipedIK;
        [SerializeField] private EnemySkinRandomizer _enemySkinRandomizer;
        [SerializeField] private bool _isDriver;
        [SerializeField] private EnemyAnimationType _enemyAnimationType;
        [SerializeField] private Vector2 _minMaxChangeEmotion;
        [SerializeField] private float _timeToChangeEmotion;

        public bool IsDriver => _isDriver;
        public bool IsUseRandom => _isUseRandom;


        public override void Init()
        {
            base.Init();
            // Randomize runs after base.Init, so it receives an enemy whose base setup is already
            // done; with _isUseRandom off the serialized skin stays as it is.
            if (_isUseRandom) _enemySkinRandomizer.Randomize(this);
        }


        protected void Update()
        {
        }

        public override void Kill(bool isKilledByPlayer)
        {
            base.Kill(isKilledByPlayer);
        }

        public void KillInCar(Vector3 carVelocity , bool isKilledByPlayer)
        {
            print("Kill All In Car");
            Kill(isKilledByPlayer);
        }
    }
}
