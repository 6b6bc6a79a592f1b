using System;
using Core;
using System.Linq;
using UnityEngine;

namespace StealthShooter {
    /// <summary>
    /// Bow that picks a kill effect at Init and can attach a charging super-shot effect to its
    /// arrows.
    /// </summary>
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

        private SuperShootEffect _lastSuperShootEffect;

        public override void Init() {
            if (_isUseGameProgressForKillEffect) {
                _usingKillEffect = GameProgress.GetKillEffect();
            }
            else {
                _usingKillEffect = KillEffect.NONE;
            }
            if(_strategyReload == null) {
                _strategyReload = new IReload.StrategyClassic(AmmoCount, _ammoPoint, OnReload);
            }
            switch (_usingKillEffect) {
                case KillEffect.POISON: {
                    _advancedStrategyReload = new IReload.StrategyPoison(_strategyReload);
                    break;
                }
            }
            if(_poolableElements == null) {
                _poolableElements = _visualArrow.GetComponents<PoolableElement>();
            }
            // If there are no pooled elements, the bow starts in the reloading state.
            _isReload = _poolableElements.Length == 0;
            // Bounded by both pool size and AmmoCount, so extra entries on either side are
            // ignored.
            for (int i = 0; i < _poolableElements.Length && i < AmmoCount; i++) {
                _ammoPoint[i].gameObject.SetActive(false);
                _poolableElements[i].Init(_ammoPoint[i], _ammoPoint[i]);
            }
            // Removes the listener before adding it so repeated Init calls never register OnKilled
            // twice.
            _health.onDied.RemoveListener(OnKilled);
            _health.onDied.AddListener(OnKilled);
            base.Init();
            Debug.Log(_usingKillEffect);
            (_advancedStrategyReload.Strategy as IReload.StrategyClassic).OnReload = OnReload;
            IsInit = true;
        }

        public override void Shoot() {
            Ammo ammo = _strategyReload.Reload(_shootingPoints[shootIndex], _shooting.transform.forward);
            if(ammo != null) {
                ArrowAmmo arrow = ammo as ArrowAmmo;
                arrow.SetKillEffect(GetArrowKillEffect());
                // A super shot is attached only when the arrow has a base kill effect and the
                // detector reports a pending super shot.
                if (GameProgress.IsBaseKillEffect(arrow.KillEffect) == true && SuperShootDetector.Instance.IsContainSuperShoot == true) {
                    _lastSuperShootEffect = SuperShootPool.Instance.GetPoolableElement();
                    _lastSuperShootEffect.gameObject.SetActive(false);
                    // Removes the first OnHitted handler declared in SuperShootEffect before
                    // adding the new lambda, so stale super-shot hits are not fired.
                    arrow.OnHitted -= arrow.OnHitted?.GetInvocationList().Where(x => x.Method.DeclaringType == typeof(SuperShootEffect)).FirstOrDefault() as Action<KillEffect>;
                    arrow.OnHitted += hitEffect => _lastSuperShootEffect.Hit();
                    _lastSuperShootEffect.StartCharge(_shootingPoints[shootIndex], arrow.PivotSuperShoot.localPosition);
                }
                base.Shoot();
            }

        }

        /// <summary>
        /// Charging here only happens with KillEffect.NONE; other effects attach the super shot per
        /// arrow in Shoot.
        /// </summary>
        public override void StrartSuperShootCharge(KillEffect killEffect) {
            if(_usingKillEffect == KillEffect.NONE) {
                _lastSuperShootEffect = SuperShootPool.Instance.GetPoolableElement();
                if (_visualArrow.TryGetComponent(out Ammo visualArrow)) {
                    visualArrow.OnHitted -= visualArrow.OnHitted?.GetInvocationList().Where(x => x.Method.DeclaringType == typeof(SuperShootEffect)).FirstOrDefault() as Action<KillEffect>;
                    visualArrow.OnHitted += hitEffect => _lastSuperShootEffect.Hit();
                }
                _lastSuperShootEffect.StartCharge(_shootingPoints[shootIndex], _shootingPoints[shootIndex].localPosition);
            }
        }

        public void SuperShoot() {
            if (_lastSuperShootEffect != null) {
                if (_usingKillEffect == KillEffect.NONE) {
                    _lastSuperShootEffect.Shoot(_shootingPoints[shootIndex]);
                    // Queues the shooting point again as the next ammo point so the reload
                    // strategy can use it.
                    _strategyReload._nextAmmoPoint.Enqueue(_shootingPoints[shootIndex]);
                }
                else {
                    // Non-NONE effects fire from the first child of the shooting point.
                    _lastSuperShootEffect.Shoot(_shootingPoints[shootIndex].GetChild(0));
                }
            }
        }

        public override void Reload() {
            if(isActiveAndEnabled) {
                base.Reload();
            }
        }

        public override void UpdateVisual() {
            // Detaches the visual arrow while the base updates visuals so it is not changed with
            // them, then reattaches it under _visual.
            _visualArrow.transform.parent = null;
            base.UpdateVisual();
            _visualArrow.transform.parent = _visual;
        }

        /// <summary>
        /// Spawns a burst at the player position (zero offset) and fires and hits at once. NONE
        /// effects do nothing.
        /// </summary>
        public void SuperShootHited(KillEffect killEffect) {
            if (killEffect != KillEffect.NONE) {
                SuperShootEffect superShootEffect = SuperShootPool.Instance.GetPoolableElement();
                Vector3 localOffset = Vector3.zero;
                superShootEffect.StartCharge(Ambient.Instance.Player.transform, localOffset);
                superShootEffect.Shoot(Ambient.Instance.Player.transform);
                SuperShootDetector.Instance.ShootSuper(killEffect);
                superShootEffect.Hit();
            }
        }
    }
}
