using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class ShurikenAmmo : Ammo
    {
        [SerializeField] private Transform _visual;

        [SerializeField] private float _timeVisualRotation = 3f;
        [SerializeField] private Vector3 _startVisualLocalRotation;

        /// <summary>
        /// Disabling the object stops the spin. The rotation goes back to the
        /// serialized start pose, so the next throw begins from it.
        /// </summary>
        private void OnDisable()
        {
            _visual.DOKill();
            _visual.localRotation = Quaternion.Euler(_startVisualLocalRotation);
        }

        public override void Shoot()
        {
            IsShooted = true;

            // The spin loops without end, one full turn every _timeVisualRotation seconds, until
            // the shuriken is disabled (a hit or a return to the pool).
            _visual.DOLocalRotate(new Vector3(0, 0, 360), _timeVisualRotation, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Incremental)
                .SetEase(Ease.Linear);
        }

        public override void Hit(Collider other, Vector3 hitPosition, Vector3 normal)
        {
            _visual.DOKill();
            base.Hit(other, hitPosition, normal);
        }

        /// <summary>
        /// Clears the thrown state and hides the shuriken so the pool can reuse it.
        /// </summary>
        public override void ResetAmmo()
        {
            base.ResetAmmo();
            gameObject.SetActive(false);
        }
    }
}
