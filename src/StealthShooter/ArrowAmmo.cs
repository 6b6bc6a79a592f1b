/*
 * Arrow variant of Ammo that shows the child visual matching its KillEffect and adds a push on
 * kill hits. SetKillEffect hides every visual and shows the chosen one, and OnDisable hides them
 * all.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;

namespace StealthShooter {
    public class ArrowAmmo : Ammo {
        [SerializeField]
        private Transform _visual;
        [SerializeField]
        private Transform _pivotSuperShoot;
        [SerializeField]
        private Dictionary<KillEffect, GameObject> _effectToVisual;
        public Transform PivotSuperShoot { get { return _pivotSuperShoot; } }

        private void OnDisable() {
            _effectToVisual.ForEach(x => x.Value.SetActive(false));
        }

        /// <summary>
        /// This guard repeats base.Hit's own guard, so a repeated call also skips the push below.
        /// </summary>
        public override void Hit(Collider other, Vector3 hitPosition, Vector3 normal) {
            if(_isHitted) {
                return;
            }
            base.Hit(other, hitPosition, normal);
            Rigidbody pushBody = other.GetComponentInParent<Rigidbody>();
            if (pushBody != null) {
                pushBody.AddForceAtPosition(transform.forward * _speed * Time.deltaTime, transform.position, ForceMode.Impulse);
            }
        }

        public override void ResetAmmo() {
            base.ResetAmmo();
            _visual.gameObject.SetActive(true);
        }

        public void SetKillEffect(KillEffect killEffect) {
            KillEffect = killEffect;
            _effectToVisual.ForEach(x => x.Value.SetActive(false));
            // An effect with no entry throws here. An entry mapped to null leaves every visual
            // hidden.
            GameObject visual = _effectToVisual[killEffect];
            if (visual != null) {
                visual.SetActive(true);
            }
        }
    }
}
