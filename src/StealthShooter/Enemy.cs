/*
 * Drives one guard: it patrols on a NavMeshAgent, watches for targets through its FieldOfView,
 * raises an alert that counts down to a lost level, and turns into a ragdoll when hit or killed.
 * Init runs once, from Start or from an outside caller, and registers the guard with
 * EnemiesController. After that, Update, FixedUpdate and LateUpdate do nothing unless IsLive is
 * true. MoveTo and StartAlert set the movement flags and the follow target that Update reads to
 * pick detection or path following. The alert runs as a DOTween Sequence. When it completes, or
 * when the guard stands near the alert point for the rest of its time, CompleteMovement runs, the
 * level is lost and the alert button starts. Hit, Kill, AddForce and ResetEnemy each clear this
 * state in their own order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using Object = System.Object;

namespace StealthShooter
{
    [SelectionBase]
    public class Enemy : SerializedMonoBehaviour {
        [SerializeField] protected NavMeshAgent _agent;
        [SerializeField] protected Rigidbody _rigidbody;
        [SerializeField] protected EnemyType _enemyType;
        [SerializeField] protected EnemyBase _enemyBase;
        
        /// <summary>
        /// Length of the alert countdown in seconds; StartAlert appends it to the alert Sequence as
        /// a single interval.
        /// </summary>
        [SerializeField] protected float _timeWaitForPressButton;
        [SerializeField] protected float _toCompleteMovement;
        /// <summary>
        /// Used as an index into RankController's enemy rank data, so it must stay below
        /// that list's length.
        /// </summary>
        [SerializeField, Min(0)] protected int _rankIndex;
        [SerializeField] private float _walkSpeed;
        [SerializeField] private float _runSpeed;

        [SerializeField] protected bool _isUseModifires = false;
        [SerializeField] private EnemyModifierController _enemyModifierController;
        protected bool _isMovement;
        protected bool _isEnabledAi;
        /// <summary>
        /// Stays null until MoveTo or StartAlert sets it. FixedUpdate reads its Value while IsAlert
        /// is true, and StartAlert sets it before raising the flag.
        /// </summary>
        protected Vector3? _followPoint;
        /// <summary>
        /// When set, Update repaths toward this transform on every frame the guard is moving with
        /// AI enabled; MoveTo(Vector3) clears it so a fixed point is not overwritten.
        /// </summary>
        protected Transform _followObject;

        protected Sequence _alertSequence;
        /// <summary>
        /// Final delay started once the alerted guard is close enough to the alert point; it ends
        /// the level when the alert Sequence's remaining time runs out.
        /// </summary>
        protected Tween _delayForPushinhAlertButton;
        protected Action<Enemy> _onCompleteMovement;
        /// <summary>
        /// Set by FixedUpdate from the distance check and cleared on the following fixed step, so
        /// the check re-runs every other step while the guard stays near.
        /// </summary>
        protected bool _isNearAlertButton;
        protected bool _isPlayedKillEffect;
        protected LevelPreset _levelPreset;
        
        [HideInInspector] public Action<bool, Enemy> OnKilled;
        public Action Died;

        protected List<IEnemyModifier> _enemyModifiers;
        protected AnimatorController _animatorController;
        protected Vector3 _rankOffsetPosition;

        protected Sprite _rankIcon => EnemyRankData.RankIcon;

        public NavMeshAgent Agent => _agent;
        public Vector3 FollowPosition => _agent.destination;
        public EnemyType EnemyType => _enemyType;
        public EnemyBase EnemyBase => _enemyBase;
        protected FieldOfView _fieldOfView => _enemyBase.FieldOfView;

        public bool IsLive { get; protected set; }
        public bool IsAlert { get; private set; }
        public RagdollController RagdollController => _agent.GetComponent<AnimatorController>().RagdollController;
        public bool IsUseModifires => _isUseModifires;
        public EnemyModifierController EnemyModifierController => _enemyModifierController;
        public int RankIndex => _rankIndex;
        /// <summary>
        /// Created lazily on the first Hit, so it stays null for a guard that was never shot.
        /// </summary>
        protected List<Ammo> _hittedAmmos;
        public EnemyRankData EnemyRankData { get; private set; }
        public float Speed => _agent.speed;

        protected bool _isInited;

        protected void Start() => Init();
        /// <summary>
        /// Guarded by _isInited, so an outside call made before Start is not repeated. Rank data is
        /// fetched here, so RankIndex must be valid by this time.
        /// </summary>
        public virtual void Init() {
            if (_isInited) return;
            _isInited = true;
            _levelPreset = GetComponentInParent<LevelPreset>();
            EnemyRankData = GameManager.Instance.RankController.GetEnemyRankData(RankIndex);
            _enemyModifiers = _enemyModifierController.GetIEnemyModifiers();
            _animatorController = _agent.GetComponent<AnimatorController>();
            _enemyModifiers.ForEach(m => m.Init(this, _animatorController));
            // Only guards that use modifiers start them here; CompleteMovement restarts them the
            // same way after an alert.
            if (IsUseModifires) ResetMovementModifiers();
            _enemyBase.SelectVisual(_enemyType);
            if (GameManager.Instance.TestEnemies != TestEnemies.Nan) _enemyBase.TestEnemyChanger.SetTest(GameManager.Instance.TestEnemies, this);
            _agent.speed = _walkSpeed;
            _agent.GetComponent<AnimatorController>().RagdollController.SetRigidBodiesKinematic();
            EnemiesController.Instance.RegistreEnemy(this);
            // The death animation passes a boxed bool that says whether the player did the kill.
            // Kill(bool) depends on this callback to raise OnKilled and unregister the guard.
            _animatorController.AnimationCallbacks.Add("startKilled", (isKilledByPlayer) => {
                OnKilled?.Invoke((bool)isKilledByPlayer, this);
                EnemiesController.Instance.UnregistreEnemy(this);
            });
            _animatorController.AnimationCallbacks.Add("enableRagdoll", o => {
                _animatorController.SetAnimatorEnable(false);
            });

            IsLive = true;
        }

        protected void Update() {
            if(!IsLive) return;

            // Standing still with AI on means scanning for targets; moving toward a followed
            // transform means repathing. Moving to a fixed point needs no per-frame work because
            // MoveTo already set the destination.
            switch (_isMovement)
            {
                case false when _isEnabledAi:
                    DetectVisibleTargets();
                    break;
                case true when _isEnabledAi && _followObject != null:
                    UpdateDestination();
                    break;
            }

            _agent.enabled = _isEnabledAi;
            // The walk animation plays only above half the walk speed; for example, with a walk
            // speed of 2 the agent must exceed 1 unit per second.
            _animatorController.SetBool("isMove", _agent.velocity.magnitude > (_walkSpeed * 0.5f));
            _fieldOfView.UpdateEnemyFOV(this);
        }

        private void FixedUpdate() {
            if(!IsLive) return;
            
            // isStopped can only be read or written while the agent is enabled.
            if(_agent.enabled) _agent.isStopped = !_isEnabledAi;
            // A stopped agent that has come to rest counts as finished moving, which lets Update
            // go back to DetectVisibleTargets.
            if (_agent.enabled && _agent.isStopped && _agent.velocity.sqrMagnitude == 0) _isMovement = false;
            if (_isNearAlertButton || !IsAlert) {
                _isNearAlertButton = false;
                return;
            }
         
            // Distance is measured to _followPoint, which StartAlert set to the alert position.
            _isNearAlertButton = Vector3.Distance(transform.position, _followPoint.Value) <= EnemyRankData.DistanceForPressingButton;
            if (!_isNearAlertButton) return;
            // Returning while the delay plays stops the countdown from being started again on each
            // fixed step.
            if (_delayForPushinhAlertButton != null && _delayForPushinhAlertButton.IsPlaying()) return;
         
            // The UI fill is a tenth of the elapsed fraction; for example, half of the alert
            // elapsed gives 0.05.
            float fillAmount = _alertSequence.ElapsedPercentage() * 0.1f;
            
            GameManager.Instance.GameplayPage.EnemyAlertAnimation.BeginImageAnimation(fillAmount, (_alertSequence.Duration() - _alertSequence.Elapsed()));
            // The delay equals the Sequence's remaining time; for example, a 4 second alert with 1
            // second elapsed ends the level 3 seconds later.
            _delayForPushinhAlertButton = DOVirtual.DelayedCall(_alertSequence.Duration() - _alertSequence.Elapsed(), () => {
                GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(false);
                GameManager.Instance.LoseLevel();
                CompleteMovement();
            }).SetLink(gameObject);
        }

        private void LateUpdate()
        {
            if(!IsLive) return;
            
            // Pulls the root a quarter of the way toward the ragdoll hips each frame, so the
            // guard's transform follows the animated body.
            transform.position = Vector3.Lerp(transform.position, RagdollController.CharacterHips.transform.position, 0.25f);
            // Converts to screen space and raises the point by 20 pixels so the alert icon sits
            // above the guard.
            _rankOffsetPosition = Camera.main.WorldToScreenPoint(transform.position) + new Vector3(0, 20f, 0);
            if (IsAlert) GameManager.Instance.GameplayPage.EnemyAlertAnimation.transform.position = _rankOffsetPosition;
        }

        private void DetectVisibleTargets()
        {
            // A guard that has never been given a target has nothing to look for.
            if (_followPoint == null) return;
            
            float distance = Vector3.Distance(transform.position, _followPoint.Value);
            if (_fieldOfView.IsInFieldOfView(transform, _followPoint.Value))
            {
                // An empty Sequence is created if none exists, so the IsPlaying check below always
                // has an object.
                _alertSequence ??= DOTween.Sequence();
                // Other guards are alerted only while no alert Sequence is playing here, which
                // avoids repeating the broadcast on every frame.
                if (!_alertSequence.IsPlaying()) {
                    EnemiesController.Instance.AlertAllEnemies(_followPoint.Value);
                }

                // The target can be inside the view cone but beyond RangeVision; the checker stays
                // on only within that range.
                if (distance <= _fieldOfView.RangeVision) {
                    _fieldOfView.EnableChecker(this);
                }
                else {
                    _fieldOfView.DisableChecker(this);
                }

            }
            else {
                _fieldOfView.DisableChecker(this);
                // Losing sight pauses the countdown without resetting it, so seeing the target
                // again resumes where it stopped.
                _alertSequence?.Pause();
            }
        }

        public void SetEnableAI(bool isEnable) {
            _isEnabledAi = isEnable;
        }

        private void UpdateDestination() {
            if (_followObject != null) {
                _agent.SetDestination(_followObject.transform.position);
            }
        }

        private void CompleteMovement() {
            StopMovement();
            // Moves 100 from the main character's CurrentControllAI into TotalControllAI.
            GameManager.Instance.MainCharacter.TotalControllAI += 100f;
            GameManager.Instance.MainCharacter.CurrentControllAI -= 100f;
            _fieldOfView.DisableChecker(this);
            if (IsUseModifires)
            {   
                ResetMovementModifiers();
            }
            if (_levelPreset != null && _levelPreset.AlertButton != null) _levelPreset.AlertButton.StartAlert();
            // The callback set through OnCompleteMovement runs last, after movement has stopped
            // and the alert button has started.
            _onCompleteMovement?.Invoke(this);
        }

        private void ResetMovementModifiers() 
        {
            foreach (IEnemyModifier enemyModifier in this._enemyModifiers) 
            {
                enemyModifier.StartModifier(true);
            }
        }
        /// <summary>
        /// The destination is applied at once, and the follow object is cleared so Update does not
        /// repath elsewhere.
        /// </summary>
        public Enemy MoveTo(Vector3 point, bool isRun = false) {
            _agent.SetDestination(point);
            StartedMovement(isRun);
            _followPoint = point;
            _followObject = null;
            return this;
        }

        /// <summary>
        /// No destination is set here; Update sets it through UpdateDestination on the next frame
        /// where AI is enabled.
        /// </summary>
        public Enemy MoveTo(Transform follow, bool isRun = false) {
            _followPoint = follow.transform.position;
            StartedMovement(isRun);
            _followObject = follow;
            return this;
        }

        protected void StartedMovement(bool isRun)
        {
            // Running uses _runSpeed; StartAlert always asks for running.
            _agent.speed = isRun ? _runSpeed : _walkSpeed;
            _isMovement = true;
            
            // Modifiers are stopped so they do not drive the guard while it follows an ordered
            // path.
            if (IsUseModifires)
            {
                foreach (IEnemyModifier enemyModifier in _enemyModifiers) {
                    enemyModifier.Stop();
                }
            }
        }

        public void StopMovement() {
            _isMovement = false;
            _agent.isStopped = true;
        }

        public void SetAgentDestination(Vector3 point) => _agent.SetDestination(point);

        public void MovementOff() => StopMovement();

        public void MovementOn() => SetEnableAI(true);

        /// <summary>
        /// Prefers the level's alert button target when the level has one; otherwise it falls back
        /// to where the guard saw something.
        /// </summary>
        public Vector3 GetAlertPoint(Vector3 seenPosition) => _levelPreset != null && _levelPreset.AlertButton != null ? _levelPreset.AlertButton.MovementTarget.position : seenPosition;

        protected void Alert()
        {
            // Performs the same steps as the alert Sequence's completion handler in StartAlert.
            GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(false);
            GameManager.Instance.LoseLevel();
            CompleteMovement();
        }

        public virtual void StartAlert(Vector3 alertObjectPosition, bool isSeeBody, bool isInst = false) {
            IsAlert = true;
            // Any earlier countdown and final delay are paused before a fresh Sequence replaces
            // them, so only one alert counts down at a time.
            _alertSequence?.Pause();
            _delayForPushinhAlertButton?.Pause();
            _alertSequence = DOTween.Sequence();
            _alertSequence.AppendInterval(_timeWaitForPressButton);
            // Independent update keeps the countdown running even when Time.timeScale is changed.
            _alertSequence.SetUpdate(isIndependentUpdate: true);
            // Linked to the guard, so a countdown left when the level reloads dies with it.
            _alertSequence.SetLink(gameObject);

            _followPoint = alertObjectPosition;
            _isMovement = true;
            _fieldOfView.EnableChecker(this);
            // MoveTo sets run speed, the movement flag and the follow point again, and stops
            // modifiers.
            MoveTo(alertObjectPosition, true);
            _alertSequence.SetId("EnemyAlert");
            _enemyBase.SetEmotion(EnemyEmotion.Alert);
            // Starting the countdown moves control from CurrentControllAI to TotalControllAI: 10
            // when a body was seen, 25 otherwise.
            _alertSequence.OnPlay(() => {
                if (isSeeBody == true) {
                    GameManager.Instance.MainCharacter.TotalControllAI += 10f;
                    GameManager.Instance.MainCharacter.CurrentControllAI -= 10f;
                }
                else  {
                    GameManager.Instance.MainCharacter.TotalControllAI += 25;
                    GameManager.Instance.MainCharacter.CurrentControllAI -= 25f;
                }
            });
            // Called directly because _isMovement is now true, so Update would not call it; this
            // enables or disables the FOV checker at once.
            DetectVisibleTargets();
            
            _alertSequence.OnComplete(() =>
            {
                GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(false);
                GameManager.Instance.LoseLevel();
                CompleteMovement();
            });
            
            GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(true);
            // Spreads this alert position to the other registered guards.
            EnemiesController.Instance.AlertAllEnemies(_followPoint.Value);                                                         
            AudioManager.Instance.PlayRandomSound<SoundStartAlert>();
        }

        public Enemy OnCompleteMovement(Action<Enemy> callback) 
        {
            _onCompleteMovement = callback;
            return this;
        }
        
        public virtual void Hit(KillEffect killEffect, GameObject hitRagdoll, Vector3 hitPosition, Vector3 ammoDiraction, Ammo ammo) {
            // A dead guard ignores further hits, so it gets no second kill effect or XP drop.
            if (!IsLive) return;
            if (_hittedAmmos == null) _hittedAmmos = new ();
            _hittedAmmos.Add(ammo);

            // The order matters: the kill effect turns off the animator and position control
            // before the ragdoll gets force, and Kill then marks the guard dead.
            StartKillEffect(killEffect, hitPosition, ammoDiraction);
            AddForce(ammoDiraction);
            Kill(isKilledByPlayer: true);
            // In a car level, XP is placed in the car's local space and parented to it so it moves
            // with the car; otherwise it drops at the world hit point.
            if (GameManager.Instance.LevelManager.CurrentLevel.GetLevel<LevelWithCar>() is LevelWithCar levelWithCar)
                GameManager.Instance.XpDropper.DynamicDrop(levelWithCar.MainCarMover.transform.InverseTransformPoint(hitPosition), levelWithCar.MainCarMover.transform, EnemyRankData.DropXpCount);
            else
                GameManager.Instance.XpDropper.DropXpFromEnemy(hitPosition, EnemyRankData.DropXpCount);
        }

        public virtual void Kill(bool isKilledByPlayer)
        {
            // OnKilled is not raised here. The "startKilled" animation callback registered in Init
            // raises it and unregisters the guard.
            IsLive = false;
            _enemyModifiers?.ForEach(m => m.Stop());
            SetEnableAI(false);
            GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(false);
            
            _animatorController.StopGoingCoverMode();
            _agent.avoidancePriority = 1;
            _isEnabledAi = false;
            _isMovement = false;

            // Detaches the agent's transform from this object and places it under this object's
            // parent.
            _agent.transform.SetParent(transform.parent);

            _animatorController.SetTrigger("trigger_death");
            // The kill animation is picked from the main character's current weapon type name.
            _animatorController.PlayKillAnimation(GameManager.Instance.MainCharacter.CharacterWeapon.WeaponType.ToString(), isKilledByPlayer);
        }

        public virtual void Kill(Vector3 hitPosition) {
            _agent.avoidancePriority = 1;
            _isEnabledAi = false;
            _alertSequence?.Pause();
            _delayForPushinhAlertButton?.Pause();
            
            _agent.transform.SetParent(transform.parent);
            
            // Unlike Kill(bool), this path stops the agent, disables the animator, and raises
            // OnKilled with false and unregisters the guard itself.
            _agent.ResetPath();
            _agent.isStopped = true;
            _animatorController.StopGoingCoverMode();
            _animatorController.SetAnimatorEnable(false);
            
            _agent.ResetPath();
            _agent.isStopped = true;
            _animatorController.StopGoingCoverMode();

            foreach (IEnemyModifier modifier in _enemyModifiers) {
                modifier.Stop();
            }
            
            // Joints are detached only when a RagdollController sits on this same GameObject.
            if (gameObject.GetComponent<RagdollController>() != null) {
                gameObject.GetComponent<RagdollController>().CharacterHips.DetachJoints();
            }

            // Velocities are zeroed before and after the animator is turned off, so the ragdoll
            // bodies start at rest either way.
            void DelayDisableAnimator() {
                foreach (Rigidbody rb in _animatorController.RagdollController.RigidBodies) {
                    rb.linearVelocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                }
             
                _animatorController.SetAnimatorEnable(false);
                foreach (Rigidbody rb in _animatorController.RagdollController.RigidBodies) {
                    rb.linearVelocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                }
            }
         
            DelayDisableAnimator();
         
            this.RagdollController.IsNeedControlPosition = false;
            // The root body is made kinematic so it does not fall along with the ragdoll parts.
            this._rigidbody.isKinematic = true;
            this.IsLive = false;
            SetEnableAI(false);
            _agent.transform.SetParent(transform.parent);
            
            OnKilled?.Invoke(false, this);
            EnemiesController.Instance.UnregistreEnemy(this);
        }

        public void AddForce(Vector3 diraction) {
            // Turns off detection, the alert UI and both countdowns before the body goes limp, so
            // a shot guard cannot still end the level.
            _fieldOfView.DisableChecker(this);
            GameManager.Instance.GameplayPage.EnemyAlertAnimation.gameObject.SetActive(false);
            _alertSequence?.Pause();
            _delayForPushinhAlertButton?.Pause();
            _isEnabledAi = false;
            _isMovement = false;
            
            _animatorController.SetAnimatorEnable(false);
            _agent.avoidancePriority = 1;
            _agent.isStopped = true;

            if (gameObject.GetComponent<RagdollController>() != null)
            {
                gameObject.GetComponent<RagdollController>().CharacterHips.DetachJoints();
                RagdollController.SetRigidBodiesKinematic(false);
                // The force is the unit direction times the rank's ForceMultiplier; for example, a
                // direction of (0,0,5) with a multiplier of 10 gives (0,0,10).
                RagdollController.AddForce(diraction.normalized * EnemyRankData.ForceMultiplier);
            }
        }

        public void StartKillEffect(KillEffect killEffect, Vector3 hitPosition, Vector3 ammoDiraction, bool isPlaySound = true) {
            _animatorController.SetAnimatorEnable(false);
            // Position control is turned off so LateUpdate-style root syncing does not pull
            // against the effect's ragdoll motion.
            RagdollController.IsNeedControlPosition = false;
            RagdollController.PlayEffect(_animatorController, _enemyBase, killEffect, hitPosition, ammoDiraction,
                isPlaySound: isPlaySound);
        }

        public virtual void ResetEnemy() {
            _alertSequence?.Pause();
            // Nulling the tweens makes DetectVisibleTargets create a new Sequence and lets
            // FixedUpdate skip the old delay after a reset.
            _alertSequence = null;

            _delayForPushinhAlertButton?.Pause();
            _delayForPushinhAlertButton = null;
            
            if (IsUseModifires)
            {
                _enemyModifiers?.ForEach(m => m.Stop());
            }

            _fieldOfView.DisableChecker(this);

            _isMovement = false;
            _isEnabledAi = false;
            // _isInited is not cleared, so Init will not run again; IsLive stays false and the
            // update methods do nothing until something sets it again.
            IsLive = false;
            IsAlert = false;
            _isNearAlertButton = false;

            EnemiesController.Instance.UnregistreEnemy(this);

            // The destination is set to the world origin and the agent is stopped, so no earlier
            // path resumes.
            _agent.destination = Vector3.zero;
            _agent.isStopped = true;

            _agent.avoidancePriority = 1;

            _followPoint = null;
            _followObject = null;
            _onCompleteMovement = null;
            // Died is raised last, after all state has been cleared, so listeners see a fully
            // reset guard.
            Died?.Invoke();
        }
    }
}
