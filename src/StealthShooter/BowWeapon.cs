/*
 * Bow that chooses its kill effect, sets up reload strategies and pooled arrows in Init, then
 * fires ArrowAmmo and drives one shared SuperShootEffect charge. Init must run before Shoot, since
 * it builds _strategyReload when none exists and binds pooled elements to ammo points. For
 * Default, StrartSuperShootCharge starts the charge and SuperShoot releases it. For other effects,
 * Shoot hangs a hidden charge on each arrow while the main character holds a super shot. The
 * arrow's OnHitted handler then plays that charge's hit.
 */
using System;
using Core;
using System.Linq;
using UnityEngine;

namespace StealthShooter {
    public class BowWeapon : CharacterWeapon {
        [SerializeField]
        private WeaponSkinSelector _weaponSkinSelector;
        [SerializeField]
        private bool _isUseGameProgressForKillEffect;
        [SerializeField]
        protected KillEffect _usingKillEffect;
        public WeaponSkinSelector WeaponSkinSelector { get { return _weaponSkinSelector; } }
        public KillEffect KillEffect { get { return _usingKillEffect; } }
        [SerializeField] private GameObject _visualArrow;
        [SerializeField] private Transform _visual;
        [SerializeField] private Pool _superShootPool;

        private IReload.StrategyPoison _advancedStrategyReload;
        private PoolableElement[] _poolableElements;
        private bool _isReload;
        public bool IsInit { get; private set; }

        private SuperShootEffect _lastSuperShootEffect;

        public override void Init() {
            // The effect comes from the selected gift data when this option is on, and is Default
            // otherwise. The skin follows the effect.
            if (_isUseGameProgressForKillEffect) {
                _usingKillEffect = GameManager.Instance.GiftController.SelectedBowEffectData.KillEffect;
            }
            else {
                _usingKillEffect = KillEffect.Default;
            }
            _weaponSkinSelector.SelectSkin(_usingKillEffect);
            // The strategy is kept across repeated Init calls, and only its OnReload is rebound at
            // the end.
            if(_strategyReload == null) {
                _strategyReload = new IReload.StrategyClassic(AmmoCount, _ammoPoint, OnReload);
            }
            // Only Poison gets the advanced strategy, which wraps the classic one.
            switch (_usingKillEffect) {
                case KillEffect.Poison: {
                    _advancedStrategyReload = new IReload.StrategyPoison(_strategyReload);
                    break;
                }
            }
            if(_poolableElements == null) {
                _poolableElements = _visualArrow.GetComponents<PoolableElement>();
            }
            _isReload = _poolableElements.Length == 0;
            // Binds the first min(element count, AmmoCount) elements, each to the ammo point at
            // the same index, which is hidden first. With 3 elements and an AmmoCount of 2,
            // indices 0 and 1 are bound.
            for (int i = 0; i < _poolableElements.Length && i < AmmoCount; i++) {
                _ammoPoint[i].gameObject.SetActive(false);
                _poolableElements[i].Init(_ammoPoint[i], _ammoPoint[i]);
            }
            base.Init();
            Debug.Log(_usingKillEffect);
            _strategyReload.OnReload = OnReload;
            IsInit = true;
        }

        public override void Shoot() {
            // A null result fires nothing. Any ammo that is returned is used as ArrowAmmo.
            Ammo ammo = _strategyReload.Reload(_shootingPoints[shootIndex], _shooting.transform.forward);
            if(ammo != null) {
                ArrowAmmo arrow = ammo as ArrowAmmo;
                arrow.SetKillEffect(_usingKillEffect);
                // The charge starts hidden and becomes visible only when SuperShoot calls its
                // Shoot.
                if (arrow.KillEffect != KillEffect.Default && GameManager.Instance.MainCharacter.SuperShoot.IsContainSuperShoot == true) {
                    _lastSuperShootEffect = _superShootPool.Get<SuperShootEffect>(null);
                    _lastSuperShootEffect.gameObject.SetActive(false);
                    // Removes the first OnHitted handler declared here (an earlier super-shot hit) before
                    // adding the new lambda, so stale super-shot hits are not fired.
                    arrow.OnHitted -= arrow.OnHitted?.GetInvocationList().Where(x => x.Method.DeclaringType == typeof(BowWeapon)).FirstOrDefault() as Action<KillEffect>;
                    // The lambda reads the field when the arrow lands, so a charge taken after
                    // this shot is the one that plays the hit.
                    arrow.OnHitted += hitEffect => _lastSuperShootEffect.Hit();
                    _lastSuperShootEffect.StartCharge(_shootingPoints[shootIndex], arrow.PivotSuperShoot.localPosition);
                }
                base.Shoot();
                ammo.Shoot();
            }

        }

        /// <summary>
        /// Charging here only happens with KillEffect.Default; other effects attach the super shot per
        /// arrow in Shoot.
        /// </summary>
        public override void StrartSuperShootCharge(KillEffect killEffect) {
            if(_usingKillEffect == KillEffect.Default) {
                _lastSuperShootEffect = _superShootPool.Get<SuperShootEffect>(null);
                if (_visualArrow.TryGetComponent(out Ammo visualArrow)) {
                    visualArrow.OnHitted -= visualArrow.OnHitted?.GetInvocationList().Where(x => x.Method.DeclaringType == typeof(BowWeapon)).FirstOrDefault() as Action<KillEffect>;
                    visualArrow.OnHitted += hitEffect => _lastSuperShootEffect.Hit();
                }
                _lastSuperShootEffect.StartCharge(_shootingPoints[shootIndex], _shootingPoints[shootIndex].localPosition);
            }
        }

        /// <summary>
        /// Does nothing until a charge exists. Default releases at the shooting point and queues
        /// that point back into _nextAmmoPoint. Other effects release at the point's first child,
        /// which must exist.
        /// </summary>
        public void SuperShoot() {
            if (_lastSuperShootEffect != null) {
                if (_usingKillEffect == KillEffect.Default) {
                    _lastSuperShootEffect.Shoot(_shootingPoints[shootIndex]);
                    _strategyReload._nextAmmoPoint.Enqueue(_shootingPoints[shootIndex]);
                }
                else {
                    _lastSuperShootEffect.Shoot(_shootingPoints[shootIndex].GetChild(0));
                }
            }
        }

        /// <summary>
        /// Reload is skipped while the bow is inactive or disabled.
        /// </summary>
        public override void Reload() {
            if(isActiveAndEnabled) {
                base.Reload();
            }
        }

        /// <summary>
        /// The visual arrow is held outside the weapon's hierarchy while the base update runs, then
        /// placed under _visual.
        /// </summary>
        public override void UpdateVisual() {
            _visualArrow.transform.parent = null;
            base.UpdateVisual();
            _visualArrow.transform.parent = _visual;
        }

        /// <summary>
        /// Non-Default effects charge, release and hit a fresh pooled effect at the main character
        /// in one call, and trigger its ShootSuper. Default does nothing.
        /// </summary>
        public void SuperShootHited(KillEffect killEffect) {
            if (killEffect != KillEffect.Default) {
                SuperShootEffect superShootEffect = _superShootPool.Get<SuperShootEffect>(null);
                superShootEffect.StartCharge(GameManager.Instance.MainCharacter.transform, Vector3.zero);
                superShootEffect.Shoot(GameManager.Instance.MainCharacter.transform);
                GameManager.Instance.MainCharacter.SuperShoot.ShootSuper(killEffect);
                superShootEffect.Hit();
            }
        }
    }
}
