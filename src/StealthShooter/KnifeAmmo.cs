/*
 * Ammo for a thrown knife: Shoot marks it as shot and turns its visual to a fixed local rotation
 * over _timeVisualRotation. OnDisable restores the serialized start rotation, so a knife taken
 * again from the pool starts from it.
 */
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class KnifeAmmo : Ammo
    {
        [SerializeField] private Transform _visual;

        [SerializeField] private float _timeVisualRotation = 0.05f;
        [SerializeField] private Vector3 _startVisualLocalRotation;

        private void OnDisable()
        {
            _visual.localRotation = Quaternion.Euler(_startVisualLocalRotation);
        }

        public override void Shoot()
        {
            IsShooted = true;

            _visual.DOLocalRotate(new Vector3(180, 90, 90), _timeVisualRotation);
        }

        public override void Hit(Collider other, Vector3 hitPosition, Vector3 normal)
        {
            base.Hit(other, hitPosition, normal);
        }

        public override void ResetAmmo()
        {
            base.ResetAmmo();
            // Deactivating fires OnDisable, which puts the visual back in its start rotation.
            gameObject.SetActive(false);
        }
    }
}
