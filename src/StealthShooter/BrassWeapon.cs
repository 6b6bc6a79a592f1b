/*
 * Spread weapon: each Shoot plays the animation and muzzle particle once. It then asks the reload
 * strategy for one ammo per ammo point, always at the current shootIndex point.
 */
using UnityEngine;

namespace StealthShooter {
    public class BrassWeapon : CharacterWeapon {
        [SerializeField]
        private Transform _visual;
        [SerializeField]
        private ParticleSystem _shootParticle;
        [SerializeField]
        private Transform _shootingPivot;

        public override void Shoot() {
            ShootAnimation();
            // On a null result, the point is reset to its local origin and Shoot runs again before
            // the loop continues. spawnedAmmo?.Shoot skips the null.
            for (int i = 0; i < _ammoPoint.Count; i++) {
                Transform spawnedShootPoint = _shootingPoints[shootIndex];
                Ammo spawnedAmmo = _strategyReload.Reload(spawnedShootPoint, _shooting.transform.forward);
                if (spawnedAmmo == null) {
                    spawnedShootPoint.transform.localPosition = Vector3.zero;
                    spawnedShootPoint.transform.localRotation = Quaternion.identity;
                    Shoot();
                }
                else {
                    Debug.DrawRay(spawnedShootPoint.position, spawnedShootPoint.forward, Color.white, 10f);
                }
                Debug.DrawRay(spawnedShootPoint.position, spawnedShootPoint.forward, Color.green, 10f);
                spawnedAmmo?.Shoot();
            }
        }

        /// <summary>
        /// The muzzle particle is optional and is moved to _shootingPivot before each play.
        /// </summary>
        public override void ShootAnimation() {
            base.ShootAnimation();
            if(_shootParticle != null) {
                _shootParticle.transform.position = _shootingPivot.position;
                _shootParticle.Play();
            }
        }
    }
}
