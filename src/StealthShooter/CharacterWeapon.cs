/*
 * Drives a character's throwing weapon: it turns the spine toward the touched point and runs a
 * load, shoot and reload cycle. SetUp runs Init, which fetches the camera and builds the ammo
 * pool, and then Reload. A touch hold loads the weapon through PrepareShoot and sets the aiming
 * flag. While that flag is set, Update raycasts from the pointer each frame and eases the spine
 * toward the hit. Shoot works only when loaded, and it leads through ShootAnimation to Reload,
 * whose delayed callback clears the shooting flags. Touch handlers, Update and the tween callback
 * share state only through the boolean flags and the aim controller's touch id.
 */
using Core;
using Core.Systems;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StealthShooter
{
    public class CharacterWeapon : MonoBehaviour
    {
        /// <summary>
        /// Animator trigger names on the aim controller, one per zoom level, chosen in
        /// PrepareShoot.
        /// </summary>
        protected const string ZOOM_LEVEL_1 = "ZoomLevel1";
        protected const string ZOOM_LEVEL_2 = "ZoomLevel2";
        protected const string ZOOM_LEVEL_3 = "ZoomLevel3";

        [SerializeField] private WeaponType _weaponType;
        [SerializeField] protected Ammo _weaponAmmoPrefab;
        [SerializeField] protected float _delayBetweenShoot = 0.8f;
        [SerializeField] protected Transform _parent;
        [SerializeField] private bool _isUseAiming = false;

        [SerializeField] protected Transform _spine;
        /// <summary>
        /// Subtracted per axis from a look rotation's Euler angles to get the spine pose; looking
        /// straight along +Z (0,0,0) gives a spine of (40,-90,-15).
        /// </summary>
        [SerializeField] protected Vector3 _spineRotationOffset = new Vector3(-40f, 90, 15);
        [SerializeField] protected Vector3 _spineAimingRotationOffset = new Vector3(355f, 0, 0);
        [SerializeField, Range(0f, 45f)] protected float _strangeAiming = 20f;

        protected Vector3 _localFollowPoint;
        /// <summary>
        /// Passed by ref to SmoothDampQuaternion every aiming frame, so the smoothing carries over
        /// from one frame to the next.
        /// </summary>
        protected Vector3 _rotationVelocity;
        protected Vector3 _startLocalFollowPoint;

        /// <summary>
        /// Delayed reset scheduled by Reload; a pending one is killed before a new one starts, so
        /// at most one is waiting.
        /// </summary>
        protected Tween _waitReloadTween;

        [SerializeField] protected Camera _camera;

        /// <summary>
        /// Set by a hold and cleared by its release; while true, holds from other fingers are
        /// ignored.
        /// </summary>
        [SerializeField] protected bool _isPointerDown;
        /// <summary>
        /// True while a shot is loaded: set by PrepareShoot and cleared by Shoot or by a touch
        /// release.
        /// </summary>
        [SerializeField] protected bool _isReloaded;
        [SerializeField] protected bool _isAiming;
        [SerializeField] protected bool _isAimed;
        [SerializeField] protected bool _isShooting;
        /// <summary>
        /// False asks Update to snap the spine to its idle pose once.
        /// </summary>
        [SerializeField] protected bool _isSetedIdlePose;
        [SerializeField] protected bool _isCanShoot;

        [SerializeField] protected bool _isSuperShoot;
        protected Sequence _shootAnimationSequence;

        protected Pool _poolAmmo;

        [SerializeField] protected List<Transform> _ammoPoint = new List<Transform>();
        [SerializeField] protected Transform _shooting;
        protected int shootIndex;
        protected IReload.StrategyClassic _strategyReload;

        [HideInInspector] public Transform shellPosition;
        [HideInInspector] public Transform[] shootPositions;

        public WeaponType WeaponType => _weaponType;
        public bool IsReloaded => _isReloaded;
        protected Transform[] _shootingPoints => shootPositions;
        protected int AmmoCount => _ammoPoint.Count;

        /// <summary>
        /// Looked up through GameManager on every access, so it always follows the current main
        /// character.
        /// </summary>
        protected AimController _aimController => GameManager.Instance.MainCharacter.AimController;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_localFollowPoint, 0.2f);
        }

        public virtual void Init()
        {
            _isSetedIdlePose = false;


            _camera = GameManager.Instance.MainCharacter.Camera;
            // The pool is created only when none exists, so a later Init keeps the same pool and
            // its ammo.
            _poolAmmo ??= Pool.Create(_weaponAmmoPrefab.gameObject, 4, name + "Ammo");
        }

        public void SetUp()
        {
            Init();
            Reload();
        }

        protected Ammo OnReload() => _poolAmmo.Get<Ammo>(a => a.ResetAmmo());

        protected void Update()
        {
            // Idle snap: the frame ends right after it, so raycast aiming starts on the next
            // frame. A super shoot skips both branches.
            if (_isSetedIdlePose == false && _isSuperShoot == false)
            {
                ResetRotation();
                _isSetedIdlePose = true;
                return;
            }

            // If the pointer ray hits no collider, the spine keeps its last rotation and the
            // follow point is unchanged.
            if ((_isAiming || _isAimed) && _isSuperShoot == false)
            {
                RaycastHit hit;
                Ray ray = _camera.ScreenPointToRay(InputController.Instance.PointerPosition);
                if (Physics.Raycast(ray, out hit))
                {
                    Vector3 direction = hit.point - _parent.position;
                    direction.Normalize();

                    var eulerRotation = Quaternion.LookRotation(direction).eulerAngles - _spineRotationOffset;

                    // 0.05 s smooth time, so the spine settles on the target within a few frames.
                    _spine.rotation = _spine.rotation.SmoothDampQuaternion(Quaternion.Euler(eulerRotation), ref _rotationVelocity, 0.05f);

                    // The aimed point, which GetShootPoint uses as a point on its plane.
                    _localFollowPoint = hit.point;
                }
            }
        }

        public virtual void UpdateVisual()
        {
        }

        public void ResetRotation()
        {
            _startLocalFollowPoint = _parent.position;

            _spine.rotation = Quaternion.Euler(_parent.rotation.eulerAngles - _spineRotationOffset);
        }

        // A release turns the spine onto the touched point at once, so a short tap aims as well as a long hold.
        public void AimAt(Vector3 point)
        {
            _spine.rotation = Quaternion.Euler(Quaternion.LookRotation(point - _parent.position).eulerAngles - _spineRotationOffset);
        }

        public void OnPointerDown()
        {
            _aimController.IsWeaponAvailableToRotate = true;
        }

        public void OnTouchHold(Core.TouchData touchData)
        {
            // -1 means no finger is claimed; the first hold while not aimed claims its finger.
            if (_isAimed == false && _aimController.SecondTouchId == -1)
                _aimController.SecondTouchId = touchData.FingerID;

            // With finger 3 claimed, a hold from finger 5 after the pointer is down returns here;
            // the first hold always gets through.
            if ((_aimController.IsWeaponAvailableToRotate == false || _aimController.SecondTouchId != touchData.FingerID) && _isPointerDown)
            {
                return;
            }

            // Loads once per press: after PrepareShoot sets _isReloaded, later holds skip it, and
            // so does any hold while a shot is still running.
            if (_isReloaded == false && _isShooting == false)
                PrepareShoot();
            _isPointerDown = true;
            // Makes the next Update snap the spine to its idle pose before raycast aiming resumes.
            _isSetedIdlePose = false;


            _isAiming = true;
        }

        public void OnTouchReleased(Core.TouchData touchData)
        {
            if (_isPointerDown == false)
                return;

            // Only the claimed finger ends the press, unless the weapon is already aimed.
            if (_aimController.SecondTouchId != touchData.FingerID && _isAimed == false)
                return;

            _aimController.IsWeaponAvailableToRotate = false;

            _isPointerDown = false;
            // Drops the loaded shot, so after a release Shoot returns early until a new hold calls
            // PrepareShoot.
            _isReloaded = false;
            ResetRotation();

            _aimController.SecondTouchId = -1;

            _isAiming = false;
        }

        private Vector3 GetShootPoint(Vector3 screenPosition)
        {
            Ray ray = _camera.ScreenPointToRay(screenPosition);

            // A plane of constant x through the follow point; if the ray runs parallel to it or
            // points away, the screen position is returned as is.
            var plane = new Plane(Vector3.left, _localFollowPoint);
            float enter;

            if (plane.Raycast(ray, out enter))
            {
                return ray.GetPoint(enter);
            }

            return screenPosition;
        }

        private Vector3 GetTouchPositionByWordZero(Vector3 screenPosition)
        {
            Ray ray = _camera.ScreenPointToRay(screenPosition);

            var plane = new Plane(Vector3.left, Vector3.zero);
            float enter;

            if (plane.Raycast(ray, out enter))
            {
                return ray.GetPoint(enter);
            }
            return screenPosition;
        }

        public virtual void PrepareShoot()
        {
            // A zoom level other than these three sets no trigger but still loads the weapon.
            if (_aimController.ZoomLevel == ZoomData.Level.First)
                _aimController.Animator.SetTrigger(ZOOM_LEVEL_1);
            else if (_aimController.ZoomLevel == ZoomData.Level.Second)
                _aimController.Animator.SetTrigger(ZOOM_LEVEL_2);
            else if (_aimController.ZoomLevel == ZoomData.Level.Third)
                _aimController.Animator.SetTrigger(ZOOM_LEVEL_3);

            _isReloaded = true;
            _isAiming = true;
        }

        public virtual void Shoot()
        {
            // The aiming flags are cleared even when nothing is loaded, so an unloaded Shoot still
            // stops aiming.
            _isAiming = false;
            _isAimed = false;
            _isCanShoot = false;
            if (_isReloaded == false)
                return;

            ShootAnimation();

            _isShooting = true;
            _isReloaded = false;
            _aimController.PrepareToShoot();
        }

        public virtual void StrartSuperShootCharge(Core.KillEffect killEffect)
        {
        }

        protected void SuperShoot(System.Action onShoot)
        {
        }

        public virtual void Reload()
        {
            // Killing the running sequence and the pending tween means a quick second reload
            // restarts the delay instead of stacking callbacks.
            if (_shootAnimationSequence != null && _shootAnimationSequence.IsActive())
                _shootAnimationSequence.Kill();

            if (_waitReloadTween.IsActive())
                _waitReloadTween.Kill();

            // After _delayBetweenShoot (0.8 s by default), clearing _isShooting lets the next hold
            // load again, and the idle flag makes Update reset the spine.
            _waitReloadTween = DOVirtual.DelayedCall(_delayBetweenShoot, () =>
            {
                _isSuperShoot = false;
                _isShooting = false;
                _isSetedIdlePose = false;
                UpdateVisual();
            });
        }

        public virtual void ShootAnimation()
        {
            // The base animation is just a reload; subclasses that override it must still reload.
            Reload();
        }

        public virtual void ResetWeapon()
        {

        }
    }
}
