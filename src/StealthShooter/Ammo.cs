/*
 * Moves a fired projectile forward every frame and, on fixed steps, raycasts the stretch it has
 * covered since the last check to find what it struck. Shoot arms it by setting the shot flag and
 * anchoring _lastPosition. Update moves the transform, while FixedUpdate casts from _lastPosition,
 * and both read the same flags. A struck collider goes to Hit if its layer is in _killMask and to
 * DestructHit if not. Both set _isHitted, parent the ammo to the collider, deactivate it and
 * return it through its PoolableElement. ResetAmmo clears the flags before the ammo is reused.
 */
using System;
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter {
    public class Ammo : SerializedMonoBehaviour {
        [SerializeField]
        protected float _speed;
        [SerializeField]
        protected ParticleSystem _trailParticle;
        [SerializeField]
        private ParticleSystem _hitGroundParticle;
        [SerializeField]
        [Min(0)]
        protected float _hitRadiusCollider;
        [SerializeField]
        [Min(0)]
        protected float _hitRadiusKilling;
        [SerializeField]
        protected LayerMask _obstacleMask;
        [SerializeField]
        protected LayerMask _killMask;
        [SerializeField]
        protected Vector3 _hitPoint;
        protected bool _isHitted;
        protected bool _isShooted;
        protected Vector3 _lastPosition;
        protected Vector3 _worldHitPoint { get { return transform.TransformPoint(_hitPoint); } }
        protected PoolableElement _poolableElement;
        protected bool IsShooted { get => _isShooted; set { _isShooted = value; _lastPosition = transform.position; } }

        /// <summary>
        /// Hit invokes this once with KillEffect and then clears it, so handlers do not carry over
        /// to the pooled ammo's next flight. DestructHit never raises it.
        /// </summary>
        public Action<KillEffect> OnHitted;
        public KillEffect KillEffect { get; protected set; }

        private void Start() {
            _lastPosition = transform.position;
            _poolableElement = GetComponent<PoolableElement>();
        }

        private void OnDrawGizmosSelected() {
            Vector3 worldPoint = _worldHitPoint;
            Debug.DrawLine(worldPoint, worldPoint + transform.up, Color.red);
            Debug.DrawLine(worldPoint, worldPoint - transform.right, Color.blue);
            Debug.DrawLine(worldPoint, worldPoint + transform.right, Color.blue);
            Debug.DrawLine(worldPoint, worldPoint - transform.forward, Color.green);
            Debug.DrawLine(worldPoint, worldPoint + transform.forward, Color.green);

        }

        protected void Update() {
            // Only a trail on a separate object is turned to face _lastPosition, backwards along
            // the unchecked stretch. A trail on this object is skipped, because LookAt would turn
            // the ammo and change the direction it flies.
            if(_trailParticle != null && _trailParticle.gameObject != gameObject) {
                _trailParticle.transform.LookAt(_lastPosition);
            }
            if(_isShooted) {
                if(_isHitted == false) {
                    transform.position += transform.forward * _speed * Time.deltaTime;
                }
            }
        }

        private void FixedUpdate() {
            if (_isShooted && _isHitted == false) {
                RaycastHit hit;
                // Casts one step's distance from _lastPosition along forward, skipping hits whose
                // grandparent is the ammo's own grandparent. Inside FixedUpdate, Time.deltaTime is
                // the fixed step, so a speed of 40 with a step of 0.02 checks 0.8 units.
                if(Physics.Raycast(new Ray(_lastPosition, transform.forward), out hit, _speed * Time.deltaTime) && Grandparent(hit.transform) != transform.parent.parent.gameObject) {
                    // The layer tested against _obstacleMask is that of the hit's grandparent, not
                    // of the collider itself. A grandparent on layer 8 counts when bit 8 (value
                    // 256) is set.
                    bool isHitToObstacle = (_obstacleMask.value & (1 << Grandparent(hit.transform).layer)) != 0;
                    Vector3 offsetWorldHitPoint = transform.forward * _hitRadiusCollider;
                    Ray ray = new Ray(hit.point - offsetWorldHitPoint, transform.forward);
                    RaycastHit hitFromEnemy;
                    Vector3 correctHitPosition = default;
                    Vector3 normal = default;
                    Collider other = default;
                    // Only for non-obstacles, a second ray re-finds the target from
                    // _hitRadiusCollider behind the first hit. It counts only if its own hit has a
                    // grandparent on the same layer as the first hit's grandparent.
                    if(isHitToObstacle == false &&
                        (Physics.Raycast(ray, out hitFromEnemy, hit.distance + _hitRadiusCollider) && Grandparent(hitFromEnemy.transform).layer == Grandparent(hit.transform).layer)) {
                        int index = hitFromEnemy.transform.GetSiblingIndex();
                        other = hitFromEnemy.collider;
                        // Child index 1 takes the skinned path: every collider under the hit's
                        // grandparent is raycast on its own to find the body part the flight meets first.
                        if (index == 1) {
                            Collider[] skinCollider = Grandparent(hitFromEnemy.transform).GetComponentsInChildren<Collider>();
                            Vector3 localCorrentPosition = default;
                            Vector3 localCorrectNormal = default;
                            // Starts at float.MaxValue so that the first body hit is always taken.
                            // A lower dot means the hit lies nearer along the flight, so hits at
                            // 0.3 and 0.6 keep 0.3.
                            float dot = float.MaxValue;
                            foreach (var bodyCollider in skinCollider) {
                                Ray ray2 = new Ray(_lastPosition, transform.forward);
                                RaycastHit hitFromBody;
                                if (bodyCollider.Raycast(ray2, out hitFromBody, _speed * Time.deltaTime)) {
                                    float tempDot = Vector3.Dot(transform.forward, hitFromBody.point - _lastPosition);
                                    if(tempDot < dot) {
                                        dot = tempDot;
                                        localCorrentPosition = hitFromBody.point;
                                        localCorrectNormal = hitFromBody.normal;
                                        other = bodyCollider;
                                    }
                                }

                            }
                            correctHitPosition = localCorrentPosition;
                            // This normal is the unnormalized vector from the hit point to the
                            // ammo, not a surface normal.
                            normal = transform.position - localCorrentPosition;
                        }
                        else {
                            correctHitPosition = hitFromEnemy.point;
                            normal = hitFromEnemy.normal;
                        }
                        Debug.DrawRay(ray.origin, transform.forward * (hit.distance + _hitRadiusCollider), Color.red, 10f);
                        transform.position = correctHitPosition;
                    }
                    else {
                        // This branch covers obstacle hits and misses of the second ray. The hit
                        // object's pivot is passed as the position, while the ammo itself moves to
                        // the raycast point.
                        correctHitPosition = hit.transform.position;
                        normal = transform.position - hit.transform.position;
                        other = hit.collider;
                        Debug.DrawRay(_lastPosition, transform.forward * hit.distance, Color.red, 10f);
                        transform.position = hit.point;
                    }
                    Debug.DrawLine(hit.point, hit.point + hit.normal, Color.blue, 10f);
                    // The layer of the collider finally chosen decides the outcome: outside
                    // _killMask the hit only pushes, and inside it goes to Hit with the corrected
                    // position and normal.
                    if ((1 << other.gameObject.layer & _killMask.value) == 0) {
                        DestructHit(other);
                    }
                    else {
                        Hit(other, correctHitPosition, normal);
                    }
                    if (isHitToObstacle) {
                        TryPlayHitParticle(Grandparent(hit.transform));
                    }
                }
                else {
                    Vector3 start = transform.position;
                    Vector3 end = transform.position + transform.forward * _speed * Time.deltaTime;
                    Debug.DrawLine(start, end, Color.green, 3f);
                    // The checked stretch moves on by exactly what was checked, so no stretch of the flight
                    // is skipped however frames and fixed steps interleave.
                    _lastPosition += transform.forward * _speed * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// The _isHitted guard makes any repeated call a no-op. An Enemy above the collider
        /// receives the kill effect, the struck object, the position and the flight direction.
        /// Otherwise the nearest IInteract gets the position. OnHitted is invoked before it is
        /// cleared, so each handler runs once.
        /// </summary>
        public virtual void Hit(Collider other, Vector3 hitPosition, Vector3 normal) {
            if (_isHitted) {
                return;
            }
            _isHitted = true;
            var enemy = other.GetComponentInParent<Enemy>();
            if (enemy != null) enemy.Hit(KillEffect, other.gameObject, hitPosition, transform.forward, this);
            else other.GetComponentInParent<IInteract>()?.Interact(hitPosition);
            transform.parent = other.transform;
            _hitGroundParticle.Play();
            OnHitted?.Invoke(KillEffect);
            OnHitted = null;
            gameObject.SetActive(false);
            _poolableElement.Return();
        }

        /// <summary>
        /// Pushes the nearest Rigidbody above the collider with an impulse of forward * _speed *
        /// deltaTime at the ammo's position. With a speed of 40 and a step of 0.02 that is 0.8. It
        /// then returns the ammo without raising OnHitted.
        /// </summary>
        public virtual void DestructHit(Collider other) {
            if (_isHitted) {
                return;
            }
            _isHitted = true;
            Rigidbody pushBody = other.GetComponentInParent<Rigidbody>();
            if(pushBody != null) {
                pushBody.AddForceAtPosition(transform.forward * _speed * Time.deltaTime, transform.position, ForceMode.Impulse);
            }
            _hitGroundParticle.Play();
            transform.parent = other.transform;
            gameObject.SetActive(false);
            _poolableElement.Return();
        }
        
        public virtual void Shoot() {
            _isShooted = true;
            _lastPosition = transform.position;
            if(_trailParticle != null) {
                _trailParticle.Play(true);
            }
        }

        /// <summary>
        /// Leaves the pooled ammo still until Shoot and drops handlers from its previous flight.
        /// Shoot sets _lastPosition again.
        /// </summary>
        public virtual void ResetAmmo() {
            _isShooted = false;
            _isHitted = false;
            OnHitted = null;
        }

        /// <summary>
        /// Places the impact particle at _worldHitPoint. Unless the struck object has a
        /// RuntimeEnvironmentObject, the x angle is zeroed and the y and z angles are kept.
        /// </summary>
        private void TryPlayHitParticle(GameObject hitted) {
            _hitGroundParticle.transform.position = _worldHitPoint;
            if (hitted.TryGetComponent(out RuntimeEnvironmentObject environment) == false) {
                Quaternion rotation = _hitGroundParticle.transform.rotation;
                Vector3 euler = rotation.eulerAngles;
                euler.x = 0;
                _hitGroundParticle.transform.rotation = Quaternion.Euler(euler);
            }
            _hitGroundParticle.Play();
        }

        // A collider's grandparent object; one that sits less deep (a root-level wall or floor) counts the
        // highest object above it, or itself.
        private static GameObject Grandparent(Transform hitted) {
            return (hitted.parent == null ? hitted : hitted.parent.parent == null ? hitted.parent : hitted.parent.parent).gameObject;
        }

        public void SetNewRadiusKill(float radius) {
            _hitRadiusKilling = radius;
        }
    }
}
