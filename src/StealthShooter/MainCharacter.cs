/*
 * Drives the player character. Init selects every weapon skin and subscribes to touch input; a
 * hold reaches the weapon only while the character is not moving and the game is in Gameplay,
 * Escape or Chase, and a release raycasts from the camera to kill a live enemy or shoot an
 * interactable. Preset-to-preset travel runs a DOTween path in _movementSequence, which sets
 * IsMovement until CompleteMovementToPresset clears it and levels the roll. Every method that
 * starts or stops motion kills _movementSequence first and replaces it. Kill counts and XP
 * accumulate here, and the revive methods overwrite them with passed-in values.
 */
using System;
using Core;
using Core.Audio;
using Core.Systems;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    public class MainCharacter : SerializedMonoBehaviour
    {
         [SerializeField] private Camera _camera;
        /// <summary>
        /// Kept in step with _camera: ZoomOnPosition copies the same yaw to it, and SlowMotion
        /// gives it the same field of view.
        /// </summary>
        [SerializeField] private Camera _handCamera;
        [SerializeField] private CharacterWeapon _characterWeapon;
        [SerializeField] private Hands _hands;
        [SerializeField] private AimController _aimController;
        [Space]
        [SerializeField] private CharacterWeaponSelector[] characterWeaponSelectors;
        [SerializeField] private SuperShoot _superShoot;

        private Vector3 _lastPosition;
        private Vector3 _rotationVelocity;
        /// <summary>
        /// Captured the first time SlowMotion runs, while it is still 0. Later zooms are therefore
        /// measured from the original field of view and do not compound.
        /// </summary>
        private float _startFieldOfView;
        private int _killedEnemiesOnLevel;
        /// <summary>
        /// Reset to 0 each time the character arrives at a preset.
        /// </summary>
        private int _killedEnemiesOnPresset;
        private Tween _waitMovementToNextPresset;
        private Sequence _slowMotion;
        private Sequence _movementSequence;
        public CharacterWeapon CharacterWeapon => _characterWeapon;
        public bool IsMovement { get; private set; }
        public int XpForLevel { get; private set; }
        public int KilledEnemiesOnLevel => _killedEnemiesOnLevel;
        public int KilledEnemiesOnPresset => _killedEnemiesOnPresset;
        public float XpMultiplier { get; private set; }
        public Hands Hands => _hands;
        public AimController AimController => _aimController;
        public SuperShoot SuperShoot => _superShoot;
        public Camera Camera => _camera;
        /// <summary>
        /// Set only by ZoomOnPosition, and never cleared in this class. Once it is set,
        /// MoveToNextPreset returns without moving.
        /// </summary>
        public bool IsLastKillAnimation { get; private set; }
        public float TotalControllAI { get; set; }
        public float CurrentControllAI { get; set; }

        /// <summary>
        /// Must run before touch input can reach the weapon. Each call subscribes the handlers
        /// again, so a second call would run every handler twice per touch.
        /// </summary>
        public void Init()
        {
            XpMultiplier = 1;
            _hands.Init();
            _hands.UpdateSkin(GameManager.Instance.GiftController.SelectedHandGiftData.HandType);
            UpdateSkins();
            InputController.Instance.OnTouchHold += OnTouchHold;
            InputController.Instance.OnTouchReleased += OnTouchReleased;
            // Arms the weapon's super-shot charge with the default kill effect whenever SuperShoot
            // raises its start event.
            _superShoot.OnStartSuperShoot += () => _characterWeapon.StrartSuperShootCharge(KillEffect.Default);
        }

        private void OnTouchHold(TouchData touchData)
        {
            // Holds are dropped during preset travel, and in every game state other than Gameplay,
            // Escape and Chase.
            if (IsMovement || !(GameManager.Instance.GameState == GameState.Gameplay
                                || GameManager.Instance.GameState == GameState.Escape
                                || GameManager.Instance.GameState == GameState.Chase)) return;

            _characterWeapon.OnTouchHold(touchData);
        }

        private void OnTouchReleased(TouchData touchData)
        {
            // The raycast happens only when the weapon is reloaded. The release itself is
            // forwarded below whether the ray hits or not.
            if (_characterWeapon.IsReloaded && Physics.Raycast(_camera.ScreenPointToRay(touchData.Position), out var hit))
            {
                _characterWeapon.AimAt(hit.point);
                var enemy = hit.collider.GetComponentInParent<Enemy>();
                // A dead enemy's collider falls through to the IInteract check. An interactable is
                // shot without counting a kill.
                if (enemy != null && enemy.IsLive) KilledEnemy(enemy);
                else if (hit.collider.GetComponentInParent<IInteract>() != null)
                {
                    _hands.ShootGun(CharacterWeapon.WeaponType);
                    _characterWeapon.Shoot();
                }
            }

            _characterWeapon.OnTouchReleased(touchData);
        }

        public void MoveToNextPreset(Vector3[] path, bool needJump = false)
        {
            if (IsLastKillAnimation) return;

            // Stops any travel or roll-levelling tween still running, so two tweens never drive
            // the transform at once.
            if (_movementSequence.IsActive()) _movementSequence.Kill();

            // Remembers the start point; ReviveEscape later moves the character back to it. The
            // camera turns to face the path's first stretch.
            _lastPosition = transform.position;
            // Needs at least two path points: path[1] throws on a shorter array.
            _camera.transform.rotation = Quaternion.LookRotation(path[1] - transform.position);

            IsMovement = true;
            // The weapon goes on the stand for the trip; CompleteMovementToPresset calls
            // PutOnStand with true on arrival.
            _hands.PutOnStand(CharacterWeapon.WeaponType);

            // Progress keys are 0, 0.9, 0.5 and 1 at times 0 to 3. The character runs most of the
            // way, drops back toward the middle, then finishes at the end point.
            var animationCurve = KeysCurve.Curve(
                new Keyframe(0f, 0f),
                new Keyframe(1f, 0.9f, 2f, 2f),
                new Keyframe(2f, 0.5f, 2f, 2f),
                new Keyframe(3f, 1f));
            
            _movementSequence = DOTween.Sequence();
            // The length value is path.Length * 0.2f, so a 5-point path gives 1. Arrival calls
            // CompleteMovementToPresset through the path tween's OnComplete.
            _movementSequence
                .Append(transform.DOPath(path, path.Length * 0.2f, PathType.CatmullRom).SetEase(animationCurve)
                            .OnComplete(() => CompleteMovementToPresset())).SetSpeedBased();

            RotationByPathMovement();
        }

        private void RotationByPathMovement()
        {
            _lastPosition = transform.position;
        }
        

        /// <summary>
        /// Each call fires the weapon and adds exactly one kill to both counters, even when an
        /// armed super shot kills every enemy in the level.
        /// </summary>
        public void KilledEnemy(Enemy enemy)
        {
            if (enemy == null) return;

            _hands.ShootGun(CharacterWeapon.WeaponType);

            _characterWeapon.Shoot();
            if (_superShoot.IsContainSuperShoot) _superShoot.ShootSuper(KillEffect.Default);
            _superShoot.UpdateVisual();
            _killedEnemiesOnLevel += 1;
            _killedEnemiesOnPresset += 1;
        }

        public void ZoomOnPosition(Vector3 position, float toTimeScale = 0.15f, float strange = 0.5f,
                                   Action onComlete = null)
        {
            // Setting this blocks any further MoveToNextPreset calls.
            IsLastKillAnimation = true;
            ShakeCamera(0.3f, 0.3f);
            
            // Flattening the target to the character's height keeps LookAt a pure turn, with no
            // pitch.
            position.y = transform.position.y;
            transform.LookAt(position);
            // Both cameras keep their own pitch and take the body's yaw and roll.
            _camera.transform.rotation = Quaternion.Euler(_camera.transform.eulerAngles.x,
                                                        transform.eulerAngles.y,
                                                        transform.eulerAngles.z);
            _handCamera.transform.rotation = Quaternion.Euler(_handCamera.transform.eulerAngles.x,
                                                            transform.eulerAngles.y,
                                                            transform.eulerAngles.z);
            
            SlowMotion(toTimeScale, () => onComlete?.Invoke());
        }

        public void SlowMotion(float toTimeScale = 0.15f, Action onComlete = null)
        {
            // The check uses <= 0 because the field stays 0 until this first capture.
            if (_startFieldOfView <= 0f)
                _startFieldOfView = _camera.fieldOfView;
            
            // Kill(true) completes the previous slow motion, so time scale and field of view jump
            // to its end values before the new tweens start from them.
            if (_slowMotion.IsActive())
                _slowMotion.Kill(true);
            
            _slowMotion = DOTween.Sequence();
            _slowMotion.Append(DOTween.To(() => Time.timeScale, f => Time.timeScale = f,
                                          toTimeScale, 0.4f));

            // Zooms both cameras by 20 degrees relative to the first captured value. For example,
            // a start of 60 tweens to 40 over 0.4.
            _slowMotion.Join(DOTween.To(() => _camera.fieldOfView, f =>
            {
                _camera.fieldOfView = f;
                _handCamera.fieldOfView = f;
            }, _startFieldOfView - 20f, 0.4f));

            _slowMotion.SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() => onComlete?.Invoke());
        }

        public void UpdateSkins()
        {
            // Runs Select for every selector in array order.
            foreach (var weaponSelector in characterWeaponSelectors) weaponSelector.Select();
        }

        /// <summary>
        /// Arrival handler for both preset travel and ReviveEscape. It clears movement, resets the
        /// per-preset kills, and replaces the finished path sequence with a 0.5 tween that levels
        /// the roll of the body and camera to 0.
        /// </summary>
        private void CompleteMovementToPresset()
        {
            _hands.PutOnStand(CharacterWeapon.WeaponType, true);
            IsMovement = false;
            _killedEnemiesOnPresset = 0;

            if (_movementSequence.IsActive()) _movementSequence.Kill();

            _movementSequence = DOTween.Sequence();
            _movementSequence.Append(transform.DORotate(new Vector3(transform.eulerAngles.x,
                                                                    transform.eulerAngles.y, 0),
                                                        0.5f));
            _movementSequence.Join(_camera.transform.DORotate(new Vector3(_camera.transform.eulerAngles.x,
                                                                     _camera.transform.eulerAngles.y, 0),
                                                         0.5f));
            _movementSequence.SetAutoKill(true);
        }

        public void CollectXp(int count = 1)
        {
            XpForLevel += count;
        }

        public void IncreaseXpMultiplier(int value)
        {
            // Adds a tenth of the argument: value 5 takes the multiplier from 1 (set in Init) to
            // 1.5.
            XpMultiplier += value / 10f;
        }

        public void Damage()
        {
            GameManager.Instance.BloodScreen.Show();
            ShakeCamera();
            // The ?. skips the car damage when GetLevel returns null.
            GameManager.Instance.LevelManager.CurrentLevel.GetLevel<LevelWithCar>()?.MainCarMover.Damage();
        }

        public void ShakeCamera(float duration = 0.5f, float strange = 0.5f, int vibrato = 10, float randomness = 90f)
        {
            // The shake tween is never played explicitly, so it is created only when DOTween's
            // default autoplay would start tweeners on its own.
            if (!(DOTween.defaultAutoPlay == AutoPlay.All || DOTween.defaultAutoPlay == AutoPlay.AutoPlayTweeners)) return;
            // The ease curve runs from 1 to 0, so the shake fades out over its duration.
            _camera.DOShakePosition(duration, strange, vibrato, randomness).SetEase(KeysCurve.Curve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
        }

        public void SelectWeapon(WeaponType weaponType)
        {
            // Takes the first selector with this weapon type. If none matches, nothing changes.
            var selector = Array.Find(characterWeaponSelectors, cws => cws.WeaponType == weaponType);

            if (selector == null) return;

            selector.Select();
        }

        /// <summary>
        /// Stops travel, leaves an empty sequence in _movementSequence, deactivates the object and
        /// restores its position. It resets only the level kill count; XP and preset kills are left
        /// as they are.
        /// </summary>
        public void ResetCharacter()
        {
            var currentPosition = transform.position;

            if (_movementSequence.IsActive()) _movementSequence.Kill();

            _movementSequence = DOTween.Sequence();

            gameObject.SetActive(false);

            transform.position = currentPosition;
            _killedEnemiesOnLevel = 0;
        }
        



        /// <summary>
        /// Restores progress, then walks the character back from its current position to
        /// _lastPosition, the start of the last preset trip. IsMovement stays true, so holds are
        /// ignored until CompleteMovementToPresset runs on arrival.
        /// </summary>
        public void ReviveEscape(int killedOnLevel, int xp, float superShootPercent)
        {
            _superShoot.EnableFinger();
            
            IsMovement = true;
            _hands.PutOnStand(CharacterWeapon.WeaponType);
            _killedEnemiesOnLevel = killedOnLevel;
            XpForLevel = xp;
            _superShoot.StartCharge(superShootPercent);

            // SetSpeedBased below turns this value into a speed. A distance of 30 gives 2 units
            // per second, so the walk back takes 15 at any distance.
            var durationPerSegment = Vector3.Distance(_lastPosition, transform.position) / 15f;

            if (_movementSequence.IsActive()) _movementSequence.Kill();

            _movementSequence = DOTween.Sequence();

            _movementSequence
                .Append(transform.DOPath(new[] {transform.position, _lastPosition}, durationPerSegment, PathType.CatmullRom).SetEase(KeysCurve.Curve(new Keyframe(0f,0f),new Keyframe(1f,1f), keyframe =>
                {
                    keyframe.SetInTangent(2f).SetOutTangent(0f);
                })).SetSpeedBased().SetEase(KeysCurve.Curve(new Keyframe(0f,0f),new Keyframe(1f,1f), keyframe =>
            {
                keyframe.SetInTangent(1f).SetOutTangent(2f);
            }))).OnComplete(CompleteMovementToPresset);
        }

        /// <summary>
        /// Restores progress and stops travel, but moves nothing and leaves IsMovement unchanged.
        /// </summary>
        public void ReviveChase(int killedOnLevel, int xp, float superShootPercent)
        {
            _superShoot.EnableFinger();
            
            if (_movementSequence.IsActive()) _movementSequence.Kill();

            _movementSequence = DOTween.Sequence();

            XpForLevel = xp;
            _superShoot.StartCharge(superShootPercent);
            _killedEnemiesOnLevel = killedOnLevel;
        }
    }
}
