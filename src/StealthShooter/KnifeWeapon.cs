/*
 * Knife weapon that holds a single pooled knife at the hand transform _parent. Each Reload returns
 * the held knife to the pool, resetting it, then takes a new one and puts it on the hand. Shoot
 * throws the held knife only when a shot is loaded.
 */
using UnityEngine;
using DG.Tweening;
using Core;

namespace StealthShooter
{
    public class KnifeWeapon : CharacterWeapon
    {
        private KnifeAmmo _knifeAmmo;

        public override void Init()
        {
            base.Init();

            _strangeAiming = 0f;
        }

        public override void Shoot()
        {
            // Needed here because base.Shoot returns early without stopping this method, and
            // without this check an unloaded call would still throw the knife.
            if (_isReloaded == false)
                return;

            base.Shoot();

            _knifeAmmo.Shoot();

            _isSuperShoot = false;
        }

        public override void Reload()
        {
            base.Reload();

            if (_knifeAmmo != null)
                _poolAmmo.Free(_knifeAmmo, (knife) =>
                {
                    knife.ResetAmmo();
                });

            _knifeAmmo = _poolAmmo.Get<KnifeAmmo>(null);

            // Parenting makes the knife follow the hand; setting position and rotation snaps it
            // onto the hand.
            _knifeAmmo.transform.parent = _parent;

            _knifeAmmo.transform.position = _parent.position;
            _knifeAmmo.transform.rotation = _parent.rotation;
        }
    }
}
