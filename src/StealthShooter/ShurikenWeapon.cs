/*
 * Shuriken weapon with the same cycle as the knife: one pooled shuriken sits at the hand transform
 * _parent. Reload returns the held shuriken to the pool, resetting it, then takes a new one and
 * places it on the hand. Shoot throws it only when a shot is loaded.
 */
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class ShurikenWeapon : CharacterWeapon
    {
        private ShurikenAmmo _shurikenAmmo;

        public override void Init()
        {
            base.Init();

            _strangeAiming = 0f;
        }

        public override void Shoot()
        {
            // base.Shoot returns early without stopping this method, so this check is what keeps
            // an unloaded call from throwing the shuriken.
            if (_isReloaded == false)
                return;

            base.Shoot();

            _shurikenAmmo.Shoot();

            _isSuperShoot = false;
        }

        public override void Reload()
        {
            base.Reload();

            if (_shurikenAmmo != null)
                _poolAmmo.Free(_shurikenAmmo, (shuriken) =>
                {
                    shuriken.ResetAmmo();
                });

            _shurikenAmmo = _poolAmmo.Get<ShurikenAmmo>(null);

            // Parented to the hand so it moves with the character until thrown.
            _shurikenAmmo.transform.parent = _parent;

            _shurikenAmmo.transform.position = _parent.position;
            _shurikenAmmo.transform.rotation = _parent.rotation;
        }
    }
}
