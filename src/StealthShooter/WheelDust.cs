/*
 * Gameplay pieces for a car chase scene: follow targets for cars, wheels that detach into physics
 * bodies, weighted random picks, aim point setup, camera field-of-view mirroring, hand animation
 * states, and the player's car. Most classes stand alone, and the only cross-class links are scene
 * singletons: MainCarMover parents GameManager.Instance's main character to itself, ends the level
 * through GameManager, and plays hit sounds through AudioManager.Instance. Hands routes every
 * animation change through a BlendTree2DController, and that controller's state-change event
 * drives the idle shake. DOTween supplies the rotation and shake tweens.
 */
using DG.Tweening;

namespace StealthShooter
{
    /// <summary>
    /// Each setter switches the mode and stores only the fields that mode reads. SetPosition also
    /// clears the follow object, while SetTransform keeps any earlier offset, which Transform mode
    /// ignores.
    /// </summary>
    [System.Serializable]
    public class CarFollowData
    {
        [UnityEngine.SerializeField] private UnityEngine.Vector3 _point;
        [UnityEngine.SerializeField] private UnityEngine.Transform _followObject;
        [UnityEngine.SerializeField] private UnityEngine.Vector3 _dynamicOffset;
        public Core.CarFollowType CarFollowType { get; private set; }
        public UnityEngine.Vector3 MovementTarget => GetPosition();
        public void SetPosition(UnityEngine.Vector3 worldPosition)
        {
            CarFollowType = Core.CarFollowType.Position;
            _point = worldPosition;
            _followObject = null;
        }
        public void SetTransform(UnityEngine.Transform transform)
        {
            CarFollowType = Core.CarFollowType.Transform;
            _followObject = transform;
        }
        public void SetDynamicPoint(UnityEngine.Transform followObject, UnityEngine.Vector3 offset)
        {
            CarFollowType = Core.CarFollowType.DynamicPoint;
            _followObject = followObject;
            _dynamicOffset = offset;
        }

        /// <summary>
        /// Transform and DynamicPoint read the followed transform live on each call, so they need a
        /// non-null follow object. Any other mode returns the stored point.
        /// </summary>
        public UnityEngine.Vector3 GetPosition()
        {
            switch (CarFollowType)
            {
                case Core.CarFollowType.Transform:
                    return _followObject.position;
                case Core.CarFollowType.DynamicPoint:
                    return _followObject.position + _dynamicOffset;
                default:
                    return _point;
            }
        }

        public void Reset()
        {
        }
    }

    public class CarInitializerForVideo : UnityEngine.MonoBehaviour
    {
        private void Start()
        {
        }
    }

    public class Wheel : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Transform _visual;
        [UnityEngine.SerializeField] private UnityEngine.WheelCollider _wheelCollider;
        [UnityEngine.SerializeField] private UnityEngine.ParticleSystem _dust;
        public UnityEngine.WheelCollider WheelCollider { get; }
        public bool IsDustEnabled { get; private set; }
        public UnityEngine.Rigidbody BrokenWheel { get; private set; }
        public void UpdateVisual()
        {
        }

        public void SetActiveDust(bool isEnabled)
        {
        }
        /// <summary>
        /// Unparents with world pose kept so the wheel stays where it was, hands it to physics with
        /// an upward impulse of 5, and removes it after 5 seconds.
        /// </summary>
        public void Break()
        {
            transform.SetParent(null, true);
            BrokenWheel = gameObject.AddComponent<UnityEngine.Rigidbody>();
            BrokenWheel.AddForce(UnityEngine.Vector3.up * 5f, UnityEngine.ForceMode.Impulse);
            Destroy(gameObject, 5f);
        }
    }

    public class ChanceSelector
    {
        private System.Collections.Generic.List<ChanceData> _chanceDatas;
        public void AddChance(float chanceValue, System.Action selectedCallback)
        {

        }

        public void SelectChance()
        {
        }
    }

    public class ChanceSelector<T>
    {
        private System.Collections.Generic.List<ChanceData<T>> _chances;
        /// <summary>
        /// Weights become back-to-back ranges along one line. AddChance(1, a) then AddChance(3, b)
        /// gives a [0,1) and b [1,4), so b is picked three times as often. A zero weight makes an
        /// empty range.
        /// </summary>
        public void AddChance(float chanceValue, T value)
        {
            _chances ??= new System.Collections.Generic.List<ChanceData<T>>();
            float start = _chances.Count > 0 ? _chances[_chances.Count - 1].Range.y : 0f;
            _chances.Add(new ChanceData<T> { Value = value, Range = new UnityEngine.Vector2(start, start + chanceValue) });
        }
        /// <summary>
        /// AddChance must be called first, because the list is only created there. For example, a
        /// roll of 2.5 on the ranges [0,1) and [1,4) falls in [1,4) and returns b.
        /// </summary>
        public T GetRandom()
        {
            float random = UnityEngine.Random.Range(0f, _chances[_chances.Count - 1].Range.y);
            foreach (var chance in _chances)
            {
                if (random >= chance.Range.x && random < chance.Range.y)
                    return chance.Value;
            }
            // Random.Range with floats can return its maximum, which no half-open range contains,
            // so that roll falls through to the last entry.
            return _chances[_chances.Count - 1].Value;
        }
    }

    public class AimController : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.RectTransform _aimSprite;
        [UnityEngine.SerializeField] private float _swapSensitivity;
        [UnityEngine.SerializeField] private bool _isShowAim;
        [UnityEngine.SerializeField] Core.ShootingInputType _shootingInputType;
        [UnityEngine.SerializeField] private UnityEngine.Vector2 _screenSize;
        [UnityEngine.SerializeField] UnityEngine.Vector2 _currentAimScreenPoint;
        [UnityEngine.SerializeField] UnityEngine.Vector2 _currentAimPercentPoint;
        [UnityEngine.SerializeField] UnityEngine.Camera _camera;
        [UnityEngine.SerializeField] UnityEngine.Canvas _canvas;
        [UnityEngine.SerializeField] UnityEngine.Vector2 _canvasSize;
        [UnityEngine.SerializeField] private UnityEngine.Animator _animator;
        public UnityEngine.Vector2 CurrentAimScreenPoint => _currentAimScreenPoint;
        public UnityEngine.Animator Animator => _animator;
        public bool IsWeaponAvailableToRotate { get; set; }
        /// <summary>
        /// -1 means no second touch is tracked, and Start sets it back to this value.
        /// </summary>
        public int SecondTouchId { get; set; } = -1;
        public Core.Systems.ZoomData.Level ZoomLevel { get; set; } = Core.Systems.ZoomData.Level.First;
        /// <summary>
        /// Screen and canvas sizes are captured once here, before ResetAim uses the screen size, so
        /// later resolution changes are not picked up.
        /// </summary>
        private void Start()
        {
            SecondTouchId = -1;
            _screenSize = new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            _canvasSize = _canvas.GetComponent<UnityEngine.RectTransform>().sizeDelta;
            ResetAim();
        }

        public void Aiming( UnityEngine.Vector2 dragDelta )
        {
        }

        public void StopAiming()
        {
        }
            
        public void ResetAim()
        {
            // The percent point offsets from screen centre as a fraction of screen size. On a
            // 1080x1920 screen, a percent point of (0.1, -0.05) gives (540+108, 960-96) = (648,
            // 864).
            _currentAimScreenPoint = _screenSize * 0.5f + UnityEngine.Vector2.Scale(_screenSize, _currentAimPercentPoint);
        }

        public void PrepareToShoot() => ResetAim();
    }

    public class CopyCameraFields : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.Camera _fromCamera;
        [UnityEngine.SerializeField] UnityEngine.Camera _toCamera;
        /// <summary>
        /// Copies the source camera's field of view every frame, so zoom changes on one camera show
        /// up on the other within a frame.
        /// </summary>
        private void Update()
        {
            _toCamera.fieldOfView = _fromCamera.fieldOfView;
        }
    }

    public class Hands : Sirenix.OdinInspector.SerializedMonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Animator _handsAnimator;
        [UnityEngine.SerializeField] private System.Collections.Generic.List<BlendTreeData<Core.HandsAnimationType>> _blendTreeDatas;
        [UnityEngine.SerializeField] private float _idleShakingDuration;
        [UnityEngine.SerializeField] private float _idleShakingStrange;
        [UnityEngine.SerializeField] private RootMotion.FinalIK.LimbIK _ziplineConstraint;
        [UnityEngine.SerializeField] private SkinSelector<Core.HandType> _skinsHand;
        [UnityEngine.SerializeField] private UnityEngine.Transform _shellPosition;
        [UnityEngine.SerializeField] private UnityEngine.Transform[] _shootPositions;
        private UnityEngine.Vector3 _handsStartLocalPosition;
        private DG.Tweening.Tween _idleShakingTween;
        private DG.Tweening.Tween _jumpTween;
        private DG.Tweening.Tween _ziplineConstraintTween;
        private BlendTree2DController<Core.HandsAnimationType> _handsBlendTreeController;
        public BlendTree2DController<Core.HandsAnimationType> HandsBlendTreeController => _handsBlendTreeController;
        public UnityEngine.Transform ShellPosition => _shellPosition;
        public UnityEngine.Transform[] ShootPositions => _shootPositions;
        /// <summary>
        /// Must run before any other animation call, because the controller is only created here.
        /// The handler is attached before the first SetState so any change event that SetState
        /// raises reaches it. The start position is stored to undo shake offsets later.
        /// </summary>
        public void Init()
        {
            _handsBlendTreeController = new BlendTree2DController<Core.HandsAnimationType>(_handsAnimator, _blendTreeDatas);
            _handsBlendTreeController.OnChangedState += ChangedAnimationState;
            _handsStartLocalPosition = transform.localPosition;
            _handsBlendTreeController.SetState(Core.HandsAnimationType.Idle, 0f);
        }

        public void RunAnimation()
        {
            _handsBlendTreeController.SetState(Core.HandsAnimationType.Run1, 0.2f);
        }

        /// <summary>
        /// Keeping world position means the gun keeps its current placement instead of snapping to
        /// the hands' local origin.
        /// </summary>
        public void SetGun(UnityEngine.Transform gun) => gun.SetParent(transform, true);

        public void PutOnStand(Core.WeaponType weaponType, bool isEnd = false)
        {
            if (isEnd) _handsBlendTreeController.SetState(Core.HandsAnimationType.Idle, 0.2f);
            else RunAnimation();
        }

        /// <summary>
        /// The quick 0.1 blend into Shoot is followed by the completion callback blending back to
        /// Idle over 0.2.
        /// </summary>
        public void ShootGun(Core.WeaponType weaponType)
        {
            _handsBlendTreeController.SetState(Core.HandsAnimationType.Shoot, 0.1f,
                () => _handsBlendTreeController.SetState(Core.HandsAnimationType.Idle, 0.2f));
        }

        public void StartJump()
        {
        }

        public void EndJump( System.Action onComlete = null)
        {
        }

        /// <summary>
        /// Kills the running shake and restores the stored local position before any new shake
        /// starts, so offsets never build up across state changes. Only Idle with a positive
        /// duration starts a new shake, and SetLoops(-1) repeats it until the next state change
        /// kills it.
        /// </summary>
        private void ChangedAnimationState(Core.HandsAnimationType state)
        {
            _idleShakingTween?.Kill();
            transform.localPosition = _handsStartLocalPosition;
            if (state == Core.HandsAnimationType.Idle && _idleShakingDuration > 0f)
                _idleShakingTween = transform.DOShakePosition(_idleShakingDuration, _idleShakingStrange).SetLoops(-1);
        }

        public void SetZipline(bool isActive, bool isInst = false )
        {
        }

        public void UpdateSkin(Core.HandType handType)
        {
            _skinsHand.SelectSkin(handType);
        }
    }

    [UnityEngine.SelectionBase]
    [UnityEngine.RequireComponent(typeof(UnityEngine.Rigidbody))]
    public class MainCarMover : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Transform _characterPivot;
        [UnityEngine.SerializeField] private UnityEngine.Rigidbody _rigidbody;
        [UnityEngine.SerializeField] UnityEngine.Vector3 _velocityMovement;
        [UnityEngine.SerializeField] private float _speedMovement;
        [UnityEngine.SerializeField] private int _life;
        [UnityEngine.SerializeField] private UnityEngine.GameObject[] _doorsByDamage;
        [UnityEngine.SerializeField] private float _roadSize;
        [UnityEngine.SerializeField] private float _distanceForFollow;
        [UnityEngine.SerializeField] private bool _isMovement;
        [UnityEngine.SerializeField] int _liveCount;
        private UnityEngine.Vector3 _lastPosition;
        private float _timeToRandomShake;
        public UnityEngine.Vector3 CurrentVelocity { get; private set; }
        private void Start()
        {
            _life = _liveCount;
            _lastPosition = transform.position;
            // Passing false keeps the character's local pose, so it lands relative to the pivot
            // and not at its old world spot.
            GameManager.Instance.MainCharacter.transform.SetParent(_characterPivot, false);
        }

        /// <summary>
        /// While moving, velocity is forced each physics step, which overrides collisions and drag.
        /// CurrentVelocity comes from the actual position change, so it is also right when the car
        /// is stopped or pushed. For example, 0.5 units in a 0.02 s step gives 25 units/s.
        /// </summary>
        private void FixedUpdate()
        {
            if (_isMovement)
                _rigidbody.velocity = _velocityMovement * _speedMovement;

            UnityEngine.Vector3 position = transform.position;
            CurrentVelocity = (position - _lastPosition) / UnityEngine.Time.fixedDeltaTime;
            _lastPosition = position;
        }
        /// <summary>
        /// A negative side picks the left edge, and zero or positive picks the right. With a road
        /// size of 10, x moves by -5 or +5 and z gets a random value in ±_distanceForFollow. These
        /// are world axes, so the car's rotation is ignored.
        /// </summary>
        public UnityEngine.Vector3 GetRandomFollowPoint( int side )
        {
            return transform.position + new UnityEngine.Vector3((side < 0 ? -1 : 1) * _roadSize / 2,
                0, UnityEngine.Random.Range(-_distanceForFollow, _distanceForFollow));
        }
        /// <summary>
        /// Stops driving and zeroes velocity first, so physics doesn't carry the car during the
        /// 180-degree turn. The level is lost only when the turn finishes.
        /// </summary>
        public void StarLoseAnimation()
        {
            _isMovement = false;
            _rigidbody.velocity = UnityEngine.Vector3.zero;
            transform.DORotate(new UnityEngine.Vector3(0, 180, 0), 1f, RotateMode.LocalAxisAdd)
                .OnComplete(() => GameManager.Instance.LoseLevel());
        }
        /// <summary>
        /// Restores lives and all doors, then turns another 180 degrees so the car faces the way it
        /// did before the lose turn.
        /// </summary>
        public void Revive()
        {
            _life = _liveCount;
            _isMovement = true;
            foreach (var door in _doorsByDamage) door.SetActive(true);
            transform.DORotate(new UnityEngine.Vector3(0, 180, 0), 1f, RotateMode.LocalAxisAdd);
        }
        /// <summary>
        /// Doors disappear in array order, one per hit. With _liveCount 3, the first hit leaves
        /// life 2 and hides door 0, the second hides door 1, and the third hides door 2 and starts
        /// the lose turn. Later hits give indices past the array, and the bounds check skips them.
        /// </summary>
        public void Damage()
        {
            _life--;
            int doorIndex = _liveCount - _life - 1;
            if (doorIndex >= 0 && doorIndex < _doorsByDamage.Length)
                _doorsByDamage[doorIndex].SetActive(false);
            Core.AudioManager.Instance.PlayRandomSound<Core.SoundHitWithMainCar>();
            // == 0: a ram after the last life doesn't spin the car (and the camera) again.
            if (_life == 0)
                StarLoseAnimation();
        }
    }
}
