/*
 * Controls an enemy car that steers at a target from CarFollowData each physics step, with speed
 * taken from the remaining distance and capped by a maximum. When the player enters its trigger,
 * the car switches to chasing the main character. Close enough while chasing, it starts a timed
 * ram that either damages the player and destroys the car, or plays a sound and resets after
 * _timeToRam seconds. Hits through Damage, the death of an occupant and KillWithEffect all end in
 * destruction, which spawns a tilted wreck and effects and destroys the object, with IsLive
 * keeping each death path from running twice.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace StealthShooter
{
    [SelectionBase]
    public class CarBot : MonoBehaviour
    {
        [SerializeField] 
        private Rigidbody _rigidbody;
        [SerializeField]
        private Transform _centerMass;
        [SerializeField] 
        private float _distanceToReachPoint = 0.3f;
        [SerializeField] 
        private ParticleSystem _alertParticle;
        [SerializeField] 
        private float _followPlayeVelocityMiltiply = 2.3f;

        [SerializeField] 
        private float _distanceToRam = 10f;
        [SerializeField] 
        private float _timeToRam = 3.2f;

        #region Sin
        [SerializeField] 
        private float _sinStep = 5f;
        [SerializeField] 
        private float _sinStrange = 1.2f;
        #endregion

        [SerializeField] 
        private EnemyInCar[] _enemiesInCar;

        [SerializeField] 
        private ParticleSystem _brokenSmoke;
        [SerializeField] 
        private ParticleSystem _fire;
        [SerializeField] 
        private ParticleSystem _explosion;
        [SerializeField] 
        private GameObject _brokenCar;

        [SerializeField] 
        protected ParticleSystem _electroBodyParticle;
        [SerializeField] 
        protected ParticleSystem _hitPoisonParticle;
        [SerializeField] 
        protected GameObject _poisonPuddle;
        [SerializeField] 
        protected Color _poisonedEnemyColor;
        [SerializeField] 
        protected MeshRenderer[] _poisonedEnemyMeshes;

        [SerializeField]
        private Wheel[] _wheels;
        [SerializeField] 
        private CarFollowData _carFollowData;
        [SerializeField] 
        private Core.CarCompleteDestinationType _carCompleteDestinationType;
        public bool IsFollowPlayer;
        [SerializeField] 
        private float _wheelsAngle = 15f;

        [SerializeField] 
        private bool _isNeedRam;
        [SerializeField] 
        private bool _isRamming;
        
        public EnemyInCar[] EnemiesInCar => _enemiesInCar;

        /// <summary>
        /// Force and speed limits used until Init replaces them.
        /// </summary>
        private float _torqueMultiplayer = 30000f;
        private float _maxTorque = 240000f;
        private float _maxVelocity = 40.1f;
        private float _randomAngleAfterDeath = 10f;
        /// <summary>
        /// Hits left; Damage counts it down from 3 and explodes the car when it reaches 0.
        /// </summary>
        private int _lifeCount = 3;
        public Action OnCompleteDestination;
        /// <summary>
        /// Raised by Kill with whether the player caused the death, and this car.
        /// </summary>
        public Action<bool, CarBot> OnKilled;
        public bool IsLive { get; private set; } = true;
        public Rigidbody Rigidbody => _rigidbody;
        public CarFollowData CarFollowData => _carFollowData;
        /// <summary>
        /// True when the car faces toward negative world Z.
        /// </summary>
        public bool RightMoving => transform.forward.z < 0;
        /// <summary>
        /// The driver if there is one, else the first occupant; with an empty array the fallback
        /// index throws IndexOutOfRangeException.
        /// </summary>
        public EnemyInCar enemy => Array.Find(_enemiesInCar, e => e.IsDriver) ?? _enemiesInCar[0];

        public void Init(float torqueMultiplayer, float maxTorque, float maxVelocity)
        {
            _torqueMultiplayer = torqueMultiplayer;
            _maxTorque = maxTorque;
            _maxVelocity = maxVelocity;
            // The first occupant to die kills the whole car, passing on whether the player did it;
            // later deaths do nothing because Kill checks IsLive.
            foreach (var enemyInCar in _enemiesInCar)
                enemyInCar.OnKilled += (isKilledByPlayer, deadEnemy) => Kill(isKilledByPlayer, deadEnemy);
        }

        #region MonoBehaviour
        
        private void Update()
        {
            // Wheel objects are shown only while the car lives.
            foreach (var wheel in _wheels) wheel.gameObject.SetActive(IsLive);
        }
        
        private void OnTriggerEnter(Collider other)
        {
            if (!IsLive) return;
            
            // Only colliders on the Player layer start the chase, after which the car targets the
            // main character until retargeted.
            if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                IsFollowPlayer = true;
                _carFollowData.SetTransform(GameManager.Instance.MainCharacter.transform);
                _alertParticle.Play();
            }
        }

        protected void FixedUpdate()
        {
            // Wheels spin before the IsLive check, so they keep following rigidbody speed after
            // death while the object still exists.
            UpdateWheelsRotation();
            
            if (!IsLive) return;
            
            Vector3 target = _carFollowData.MovementTarget;
            // Without gravity the target is flattened to the car's height, so LookAt only turns
            // the car about its vertical axis.
            if(_rigidbody.useGravity == false)
            {
                target.y = transform.position.y;
            }
            transform.LookAt(target);
            // The ram check below runs only while no ram is in progress; the delayed call
            // scheduled when a ram starts clears _isRamming again.
            bool isBrake = !_isRamming;
            float distance = Vector3.Distance(_centerMass.position, _carFollowData.MovementTarget);

            Vector3 look = Vector3.Lerp(_rigidbody.velocity.normalized, transform.forward, 0.2f);
            Debug.DrawLine(transform.position, transform.position + look * 3, Color.blue);
            Vector3 targetMove = (_carFollowData.MovementTarget - transform.position).normalized;
            Debug.DrawLine(transform.position, transform.position + targetMove * 3, Color.yellow);
            
            _rigidbody.AddForce(transform.forward * (distance * _torqueMultiplayer), ForceMode.Force);

            if (_isNeedRam) distance = Mathf.Clamp(distance, 0, _maxVelocity);
            // Speed equals the distance to the target in units per second, so the car slows as it
            // closes in: at 25 units it moves at 25, at 60 it is held to _maxVelocity (40.1 by
            // default).
            _rigidbody.velocity = transform.forward * distance;

            if (_rigidbody.velocity.magnitude > _maxVelocity)
            {
                _rigidbody.velocity = _rigidbody.velocity.normalized * _maxVelocity;
            }
            
            Debug.DrawLine(transform.position, transform.position + targetMove * 10, Color.blue);
            Debug.DrawLine(transform.position, transform.position + transform.forward * 10, Color.white);
            // A car bound for a fixed point (a bonus car on its path) rams only once it turns on the
            // player.
            if (isBrake && _carFollowData.CarFollowType != Core.CarFollowType.Position)
            {
                // Renderers are collected here so the delayed reset can tint the same ones back to
                // white.
                MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
                float distToRamming = Vector3.Distance(_centerMass.position, _carFollowData.MovementTarget);
                // Within _distanceToRam (10 by default) the car gets an extra forward push of
                // 100000 × _followPlayeVelocityMiltiply × fixedDeltaTime, 4600 with the default
                // 2.3 and a 0.02 s step, and its fire effect is shown.
                if (distToRamming <= _distanceToRam)
                {
                    _rigidbody.AddForce(transform.forward * (100000 * _followPlayeVelocityMiltiply * Time.fixedDeltaTime),
                        ForceMode.Force);
                    _fire.gameObject.SetActive(true);

                    if (!_isRamming)
                    {
                        _isRamming = true;

                        Vector3 movementTarget = _carFollowData.MovementTarget;
                        movementTarget.y = transform.position.y;

                        // if Player moving to enemy - enemy should fairy
                        // else - player destructing
                        Vector3 dirToMovementTarget = (movementTarget - transform.position).normalized;
                        Vector3 dirPlayerToEnemy = (transform.position - GameManager.Instance.MainCharacter.transform.position).normalized;

                        // Measured as the distance between the main character's position and that
                        // of its third child, then compared with 0.07 below.
                        float playerMoveSpeed = (GameManager.Instance.MainCharacter.transform.position -
                                                 GameManager.Instance.MainCharacter.transform.GetChild(2).transform.position).magnitude;
                        // A dot product of 0.2 or more means the direction from the car to its
                        // target and the direction from the player to the car lie within about 78
                        // degrees of each other. Together with the offset test this counts as a
                        // hit that damages the player and destroys the car without crediting the
                        // player.
                        if (playerMoveSpeed > 0.07f && Vector3.Dot(dirToMovementTarget, dirPlayerToEnemy) >= 0.2f)
                        {
                            foreach (MeshRenderer meshRenderer in meshRenderers)
                            {
                                meshRenderer.material.DOColor(Color.red, 0.7f);
                            }
                            
                            // The alert shrinks, is stopped and cleared, grows back to scale 3,
                            // then replays after half a second.
                            _alertParticle.transform.DOScale(0, 0.2f).OnComplete(() =>
                            {
                                _alertParticle.Stop(true);
                                _alertParticle.Clear();
                                _alertParticle.transform.DOScale(3f, 0.2f);
                            });
                            
                            DOVirtual.DelayedCall(0.5f, () => { _alertParticle.Play(true); }).SetLink(gameObject);
                            
                            Instantiate(_explosion, transform.position, Quaternion.identity);
                            Debug.Log("- 1");
                            GameManager.Instance.MainCharacter.Damage();
                            // Passing false reports the death as not caused by the player;
                            // returning skips the arrival check for the car being destroyed.
                            Kill(false);
                            return;
                        }
                        else
                        {
                            // sound
                            Core.AudioManager.Instance.PlaySound(Core.SoundGameplay.SpawnCar);
                        }
                        
                        // After _timeToRam seconds the ram state resets and the visuals return to
                        // normal. The callback is linked to the car, so it dies with a car destroyed
                        // before then.
                        DOVirtual.DelayedCall(_timeToRam, () =>
                        {
                            // Clearing the flag lets the ram check above run again on later steps.
                            _isRamming = false;

                            foreach (MeshRenderer meshRenderer in meshRenderers)
                            {
                                meshRenderer.material.DOColor(Color.white, 0.3f);
                            }
                            _alertParticle.transform.DOScale(0, 0.2f).OnComplete(() =>
                            {
                                _alertParticle.Stop(true);
                                _alertParticle.Clear();
                                _alertParticle.transform.DOScale(1.5f, 0.2f);
                            });
                            _fire.gameObject.SetActive(false);
                        }).SetLink(gameObject);
                    }
                    else
                    {
                        foreach (MeshRenderer meshRenderer in meshRenderers)
                        {
                            meshRenderer.material.DOColor(Color.red, 0.7f);
                        }
                        
                        _alertParticle.transform.DOScale(0, 0.2f).OnComplete(() =>
                        {
                            _alertParticle.Stop(true);
                            _alertParticle.Clear();
                            _alertParticle.transform.DOScale(3f, 0.2f);
                        });
                        
                        DOVirtual.DelayedCall(0.5f, () => { _alertParticle.Play(true); }).SetLink(gameObject);
                    }
                }
                else
                {
                    if (_isRamming)
                    {
                        _isRamming = false;
                        _fire.gameObject.SetActive(false);
                        foreach (MeshRenderer meshRenderer in meshRenderers)
                        {
                            meshRenderer.material.DOColor(Color.white, 0.3f);
                        }
                        _alertParticle.transform.DOScale(0, 0.2f).OnComplete(() =>
                        {
                            _alertParticle.Stop(true);
                            _alertParticle.Clear();
                            _alertParticle.transform.DOScale(1.5f, 0.2f);
                        });
                    }
                }
            }
            
            if(!IsLive) return;

            // Arrival is measured from _centerMass against the possibly flattened target; on
            // arrival listeners are told and the car switches to chasing the main character.
            if (Vector3.Distance(_centerMass.position, target) < _distanceToReachPoint)
            {
                OnCompleteDestination?.Invoke();
                _carFollowData.SetTransform(GameManager.Instance.MainCharacter.transform);
            }
        }

        private void UpdateWheelsRotation()
        {
            float velocity = _rigidbody.velocity.magnitude;
            // Above speed 1 each wheel turns about its negative local X by speed / (scale.x ×
            // scale.z) degrees per step, so speed 10 on a 1 × 2 wheel gives 5 degrees; slower,
            // only the Z roll is zeroed.
            if (velocity > 1)
            {
                foreach (var wheel in _wheels)
                {
                    wheel.transform.localRotation *= Quaternion.AngleAxis(velocity / (wheel.transform.localScale.x * wheel.transform.localScale.z), -Vector3.right);
                }
            }
            else
            {
                foreach (var wheel in _wheels)
                {
                    wheel.transform.localRotation = Quaternion.Euler(wheel.transform.localEulerAngles.x, wheel.transform.localEulerAngles.y, 0);
                }
            }
        }

        public void Damage()
        {
            // From the starting count of 3, the first hit leaves 2 and lights the fire, the second
            // leaves 1 and swaps fire for smoke, and the third reaches 0 and explodes the car.
            // Later calls drop below 0, but Explosion returns at once on a dead car.
            _lifeCount--;
            if (_lifeCount < 0) Explosion();
            
            switch (_lifeCount)
            {
                case 2:
                {
                    _fire.Play();
                    break;
                }
                case 1:
                {
                    _fire.Stop();
                    _brokenSmoke.Play();
                    break;
                }
                case 0:
                {
                    _brokenSmoke.Stop();
                    Explosion(); // auto kill
                    break;
                }
            }
        }

        public void Explosion(bool isPlaySound = true)
        {
            // Unlike Kill, this path doesn't raise OnKilled; IsLive is cleared inside
            // DestructWithEffect.
            if(!IsLive) return;
            DestructWithEffect(Core.CarDestructionType.Explosion, isPlaySound);
        }
        
        public void Kill(bool isKilledByPlayer = true, Enemy enemy = null)
        {
            if(!IsLive) return;
            // IsLive is cleared before destruction so reentrant calls return early; the level
            // manager picks the destruction style.
            IsLive = false;
            DestructWithEffect(GameManager.Instance.LevelManager.RandomCarDestructType);
            OnKilled?.Invoke(isKilledByPlayer, this);
        }
        
        private void DestructWithEffect(Core.CarDestructionType carDestructionType, bool isPlaySound = true)
        {
            GameObject InstantiateBrokenCar()
            {
                // The wreck copies the car's position and yaw but gets a random tilt of up to
                // _randomAngleAfterDeath degrees either way on X and Z.
                GameObject brokenCar =
                    Instantiate(_brokenCar, transform.position, transform.rotation);
                Vector3 newRandomAngle = new Vector3(Random.Range(_randomAngleAfterDeath, -_randomAngleAfterDeath),
                    transform.localEulerAngles.y, Random.Range(_randomAngleAfterDeath, -_randomAngleAfterDeath));
                brokenCar.transform.localEulerAngles = newRandomAngle;
                return brokenCar;
            }
            
            IsLive = false;
            // The Kill style leaves only the wreck: no smoke, no sound, and the alert is cleared
            // at once.
            if (carDestructionType == Core.CarDestructionType.Kill)
            {
                InstantiateBrokenCar();
                _alertParticle.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear); // del alert
                Destroy(gameObject);
                return;
            }
            if (carDestructionType == Core.CarDestructionType.BrokenWheels)
                foreach (var wheel in _wheels) wheel.Break();
            // Only Explosion adds a push and spawns the explosion effect; BrokenWheels above just
            // breaks every wheel before the shared wreck steps.
            if (carDestructionType == Core.CarDestructionType.Explosion)
            {
                _rigidbody.AddExplosionForce(100, transform.position, 0.1f);

                Instantiate(_explosion, transform.position, Quaternion.identity);
            }
            
            GameObject wreck = InstantiateBrokenCar();
            if (carDestructionType == Core.CarDestructionType.Spin)
                wreck.transform.DORotate(new Vector3(0, 360, 0), 1f, RotateMode.LocalAxisAdd);
            
            _fire.Stop();
            _brokenSmoke.Play();
            // The smoke is detached so it outlives Destroy(gameObject) on the car, and is removed
            // 10 seconds later.
            _brokenSmoke.transform.SetParent(null);
            _brokenSmoke.transform.localEulerAngles = new Vector3(0, 90, 0);

            if (isPlaySound && carDestructionType == Core.CarDestructionType.Explosion) 
                Core.AudioManager.Instance.PlaySound(Core.SoundEnemyCarDestruction.Explosion);
            
            Destroy(_brokenSmoke.gameObject, 10);
            Destroy(gameObject);
        }

        /// <summary>
        /// The overloads give CarFollowData a fixed point, a transform to follow, or a transform
        /// plus an offset.
        /// </summary>
        public void SetNewTarget(Vector3 target, Core.CarCompleteDestinationType carCompleteDestinationType)
        {
            _carFollowData.SetPosition(target);
        }
        
        public void SetNewTarget(Transform target, Core.CarCompleteDestinationType carCompleteDestinationType)
        {
            _carFollowData.SetTransform(target);
        }
        
        public void SetNewTarget(Transform target, Vector3 offset, Core.CarCompleteDestinationType carCompleteDestinationType)
        {
            _carFollowData.SetDynamicPoint(target, offset);
        }
        
        public void KillWithEffect(Core.KillEffect killEffect)
        {
            // With gravity and the collider gone, the car jumps to a point 5 up and 10 toward
            // negative world Z (power 15, 0.5 s) while turning to yaw 90 over 3 s.
            Rigidbody.useGravity = false;
            Destroy(GetComponent<Collider>());
            transform.DOJump(transform.position - new Vector3(0, -5, 10f), 15, 1, 0.5f);
            transform.DORotate(new Vector3(0, 90, 0), 3);
            
            switch (killEffect)
            {
                // Default destroys the car at once through the explosion path; neither branch
                // raises OnKilled.
                case Core.KillEffect.Default:
                {
                    DestructWithEffect(Core.CarDestructionType.Explosion);
                    break;
                }
                case Core.KillEffect.Poison:
                {
                    // Poison keeps the car for about 4 s with steering stopped by IsLive: the tint
                    // runs 0.5 s, the electro effect grows from 0 to 3 over 1 s, and 3 s later the
                    // puddle is spawned and the car destroyed.
                    Rigidbody.isKinematic = true;
                    IsLive = false;
                    _hitPoisonParticle.Play();
                    foreach (MeshRenderer renderer in _poisonedEnemyMeshes)
                    {
                        renderer.material.DOColor(_poisonedEnemyColor, 0.5f);
                    }
                    
                    DOVirtual.Float(0, 3, 1, f => _electroBodyParticle.transform.localScale = new Vector3(f, f, f))
                        .OnComplete(() =>
                        {
                            DOVirtual.DelayedCall(3f, () =>
                            {
                                // Only the tweens on this car stop; the rest of the game plays on.
                                transform.DOKill();
                                Instantiate(_poisonPuddle, transform.position, Quaternion.identity);
                                Destroy(gameObject);
                            });
                        });
                    break;
                }
            }
        }

        public void SetFoolKinematic()
        {
            // Makes the body kinematic and resets every wheel's local rotation to zero.
            _rigidbody.isKinematic = true;
            foreach (var wheel in _wheels)
            {
                wheel.transform.localEulerAngles = new Vector3();
            }
        }
        #endregion
    }
}
