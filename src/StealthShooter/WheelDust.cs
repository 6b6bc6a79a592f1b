namespace StealthShooter
{
    /// <summary>
    /// Marked serializable so Unity can store instances inline in inspector fields of other
    /// components and keep the three serialized fields below.
    /// </summary>
    [System.Serializable]
    public class CarFollowData
    {
        [UnityEngine.SerializeField] private UnityEngine.Vector3 _point;
        [UnityEngine.SerializeField] private UnityEngine.Transform _followObject;
        [UnityEngine.SerializeField] private UnityEngine.Vector3 _dynamicOffset;
        /// <summary>
        /// This auto-property has no serialized backing field, so its value is not saved with the
        /// scene or prefab and starts at the enum's default on load.
        /// </summary>
        public Core.CarFollowType CarFollowType { get; private set; }
        public void SetPosition(UnityEngine.Vector3 worldPosition)
        {
        }
        public void SetTransform(UnityEngine.Transform transform)
        {
        }
        public void SetDynamicPoint(UnityEngine.Transform followObject, UnityEngine.Vector3 offset)
        {
        }

        public UnityEngine.Vector3 GetPosition()
        {
            return default(UnityEngine.Vector3);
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
        /// <summary>
        /// A get-only auto-property cannot be assigned after construction, unlike the other
        /// properties here, which have private setters.
        /// </summary>
        public UnityEngine.WheelCollider WheelCollider { get; }
        public bool IsDustEnabled { get; private set; }
        public UnityEngine.Rigidbody BrokenWheel { get; private set; }
        public void UpdateVisual()
        {
        }

        public void SetActiveDust(bool isEnabled)
        {
        }
        public void Break()
        {
        }
    }

    public class ChanceSelector
    {
        private System.Collections.Generic.List<ChanceData> _chanceDatas;
        public void AddChance(float _chanceValue, System.Action selectedCallback)
        {

        }

        public void SelectChance()
        {
        }
    }

    public class ChanceSelector<T>
    {
        private System.Collections.Generic.List<ChanceData<T>> _chances;
        public void AddChance(float _chanceValue, T value)
        {

        }
        public T GetRandom()
        {
            return default(T);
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
        public UnityEngine.Vector2 CurrentAimScreenPoint { get; }
        private void Start()
        {
        }

        public void Aiming( UnityEngine.Vector2 dragDelta )
        {
        }

        public void StopAiming()
        {
        }
            
        public void ResetAim()
        {
        }
    }

    public class CopyCameraFields : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.Camera _fromCamera;
        [UnityEngine.SerializeField] UnityEngine.Camera _toCamera;
        private void Update()
        {
        }
    }

    /// <summary>
    /// Derives from Odin's serialized behaviour, so Odin's serializer handles this component's
    /// fields in addition to Unity's own serialization.
    /// </summary>
    public class Hands : Sirenix.OdinInspector.SerializedMonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Animator _handsAnimator;
        [UnityEngine.SerializeField] private System.Collections.Generic.List<BlendTreeData<Core.HandsAnimationType>> _blendTreeDatas;
        [UnityEngine.SerializeField] private float _idleShakingDuration;
        [UnityEngine.SerializeField] private float _idleShakingStrange;
        [UnityEngine.SerializeField] private RootMotion.FinalIK.LimbIK _ziplineConstraint;
        [UnityEngine.SerializeField] private SkinSelector<Core.HandType> _skinsHand;
        private UnityEngine.Vector3 _handsStartLocalPosition;
        private DG.Tweening.Tween _idleShakingTween;
        private DG.Tweening.Tween _jumpTween;
        private DG.Tweening.Tween _ziplineConstraintTween;
        private BlendTree2DController<Core.HandsAnimationType> _handsBlendTreeController;
        public BlendTree2DController<Core.HandsAnimationType> HandsBlendTreeController { get; }
        public void Init()
        {
        }

        public void RunAnimation()
        {
        }

        public void StartJump()
        {
        }

        public void EndJump( System.Action onComlete = null)
        {
        }

        private void ChangedAnimationState(Core.HandsAnimationType state)
        {
        }

        public void SetZipline(bool isActive, bool isInst = false )
        {
        }

        public void UpdateSkin(Core.HandType handType)
        {
        }
    }

    /// <summary>
    /// SelectionBase makes a Scene view click on any child select this object. RequireComponent
    /// makes Unity add a Rigidbody when this component is added, and blocks removing that Rigidbody
    /// while this component remains.
    /// </summary>
    [UnityEngine.SelectionBase]
    [UnityEngine.RequireComponent(typeof(UnityEngine.Rigidbody))]
    public class MainCarMover : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.Transform _characterPivot;
        /// <summary>
        /// The Rigidbody is also assigned by hand in the inspector. RequireComponent ensures that
        /// one exists but does not fill this field.
        /// </summary>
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
        private void Start()
        {
        }

        private void FixedUpdate()
        {
        }
        public UnityEngine.Vector3 GetRandomFollowPoint( int side )
        {
            return default(UnityEngine.Vector3);
        }
        public void StarLoseAnimation()
        {
        }
        public void Damage()
        {
        }
    }
}
