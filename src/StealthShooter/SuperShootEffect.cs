/*
 * Charge-and-release effect. StartCharge detaches it, and Update keeps it at a local offset from
 * the target while it charges. Shoot drops it at that offset and leaves it unparented and visible.
 * Hit plays the hit particle.
 */
using UnityEngine;

namespace StealthShooter {
    public class SuperShootEffect : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _chargeParticle;
        [SerializeField]
        private ParticleSystem _hitParticle;
        private Transform _target;
        private Vector3 _localOffset;
        /// <summary>
        /// Static, so one flag covers every instance: it is true from any StartCharge until the
        /// next Shoot.
        /// </summary>
        public static bool IsActiveSuperShot { get; private set; } = false;

        public void StartCharge(Transform parent, Vector3 localOffset) {
            IsActiveSuperShot = true;
            transform.parent = null;
            _target = parent;
            _localOffset = localOffset;
            _chargeParticle.Play();
        }

        public void Shoot(Transform parent) {
            IsActiveSuperShot = false;
            transform.parent = parent;
            // The brief parenting resolves the offset in the new parent's space. Unparenting keeps
            // the world position.
            transform.localPosition = _localOffset;
            transform.parent = null;
            _target = null;
            _chargeParticle.Stop();
            gameObject.SetActive(true);
        }

        public void Hit() {
            _hitParticle.Play();
        }

        private void Update() {
            if (_target != null) {
                transform.position = _target.TransformPoint(_localOffset);
            }
        }
    }
}
