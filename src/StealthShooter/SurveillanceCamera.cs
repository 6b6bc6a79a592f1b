/*
 * Runs a sweeping security camera whose detections can lose the level. A DOTween sequence built in
 * Start turns _rotator one way, then the other, and waits _delayBeforeNextRotation after each leg.
 * It then returns to the start rotation and restarts. While the camera works and its AI is on,
 * each frame updates the field of view. Its StartAlert callback stops the sweep and fills the
 * timer, and when the timer completes, Hit loses the level. Interact breaks the camera for
 * _delayForRepair seconds and cancels any alert.
 */
using Core;
using UnityEngine;
using DG.Tweening;
using System;
namespace StealthShooter
{
    public class SurveillanceCamera : MonoBehaviour, IInteract
    {
        [SerializeField] private FieldOfView _fieldOfView;
        [SerializeField] private Transform _rotator;
        [SerializeField] private Transform _rotatorVisual;
        [SerializeField] private float _rotationAngle;
        [SerializeField] private float _rotationTime;
        [SerializeField] private float _delayBeforeNextRotation;

        [SerializeField] private float _delayForRepair;
        [SerializeField] private Color _brokenColor;
        [SerializeField] private ParticleSystem _brokenParticle;
        [SerializeField] private ParticleSystem _alertParticle;
        [SerializeField] private FillTimer _fillTimer;

        [SerializeField] private bool _isWorking = true;
        [SerializeField] private bool _isEnabledAi = true;
        [SerializeField] private bool _isAlert;

        [SerializeField] private Vector3 _startLocalRotation;

        [SerializeField] private Color _startColorFieldOfView;

        [SerializeField] private Camera _mainCamera;

        public bool IsWorking => _isWorking;
        public bool IsAlert => _isAlert;

        public Action OnLost;

        private Sequence _rotationSequence;

        // The sweep exists from Awake, so a preset can switch the camera off before its Start.
        private void Awake()
        {
            _rotationSequence = DOTween.Sequence();
        }

        private void Start()
        {
            // Only a completed fill reaches Hit; StartAlert merely starts or continues the fill.
            _fillTimer.Init(() => Hit());
            // This rotation is captured before StartRotation builds the sweep, so every leg and
            // the return tween are offsets from it.
            _startLocalRotation = transform.localRotation.eulerAngles;

            _fieldOfView.SetEnableTargetEnemyesList(EnemiesController.Instance.AllEnemeis);


            _fieldOfView.StartAlert = StartAlert;

            StartRotation();
        }

        private void Update()
        {
            if (!_isEnabledAi) return;
            DetectVisibleTargets();
        }

        private void FixedUpdate()
        {
            if (!_isWorking || !_isEnabledAi) return;
        }

        private void DetectVisibleTargets()
        {
            if (!_isWorking || !_isEnabledAi) return;
            _fieldOfView.UpdateFOV();
        }

        public void SetEnableAI(bool isEnable)
        {
            // A broken camera ignores this call, so enabling the AI here cannot resume a sweep
            // that Interact paused.
            if (!_isWorking) return;
            _isEnabledAi = isEnable;
            if (!isEnable)
            {
                _rotationSequence.Pause();
            }
            else
            {
                _rotationSequence.Play();
            }
        }

        public void StartAlert(Vector3 alertObjectPosition, bool isSeeBody, bool isInst)
        {
            if (!_isWorking || !_isEnabledAi) return;
            // Only the first detection pauses the sweep and plays the alarm. Later detections
            // while alerted just call StartFill again, passing isInst through.
            if (!_isAlert)
            {
                _isAlert = true;
                _rotationSequence.Pause();
                AudioManager.Instance.PlaySound(SoundGameplay.CameraAlarm);
            }

            _fillTimer.StartFill(isInst);
            
        }

        /// <summary>
        /// Leg targets are offsets from the start yaw. With a yaw of 90 and _rotationAngle 30, the
        /// rotator turns to 60, then to 120 (a 60-degree swing), and on completion back to 90.
        /// </summary>
        private void StartRotation()
        {

            _rotationSequence.OnComplete(() =>
            {
                // When the whole sequence completes, the rotator tweens back to the start
                // rotation, and Restart replays the sequence with _delayBeforeNextRotation as its
                // delay.
                _rotator.DOLocalRotate(_startLocalRotation, _rotationTime).OnComplete(() =>
                {
                    _rotationSequence.Restart(true, _delayBeforeNextRotation);
                });
            });

            // Each leg pauses the sequence and resumes after _delayBeforeNextRotation. An alert,
            // breakage or disabled AI during that wait leaves it paused, because the delayed call
            // checks all three flags.
            _rotationSequence.Append(_rotator.DOLocalRotate(new Vector3(_startLocalRotation.x, _startLocalRotation.y - _rotationAngle, _startLocalRotation.z), _rotationTime)
                .OnComplete(() =>
                {
                    _rotationSequence.Pause();
                    DOVirtual.DelayedCall(_delayBeforeNextRotation, () =>
                    {
                        if (_isAlert || !_isWorking || !_isEnabledAi) return;
                        _rotationSequence.Play();
                    });
                })).
                Append(_rotator.DOLocalRotate(new Vector3(_startLocalRotation.x, _startLocalRotation.y + _rotationAngle, _startLocalRotation.z), _rotationTime).SetEase(Ease.InOutSine)
                .OnComplete(() =>
                {
                    _rotationSequence.Pause();
                    DOVirtual.DelayedCall(_delayBeforeNextRotation, () =>
                    {
                        if (_isAlert || !_isWorking || !_isEnabledAi) return;
                        _rotationSequence.Play();
                    });
                }));
        }

        public void Hit()
        {
            _alertParticle.Play();
            GameManager.Instance.LoseLevel();
        }

        public void Interact(Vector3 hitPosition)
        {
            if (!_isWorking) return;

            // _isAlert is cleared, and the running fill is stopped, so no pending alert reaches
            // Hit while the camera is broken. Detections after repair can then raise the alarm
            // again.
            _isWorking = false;
            _isAlert = false;
            _fillTimer.StopFill();
            _rotationSequence.Pause();
            _fieldOfView.SetColor(_brokenColor, .3f);
            _brokenParticle.Play();
            OnLost?.Invoke();

            // Repair restores _isWorking and the original colour and resumes the sweep from where
            // it was paused.
            DOVirtual.DelayedCall(_delayForRepair, () =>
            {
                _isWorking = true;
                _fieldOfView.SetColor(_startColorFieldOfView, .3f);
                _brokenParticle.Stop();
                _rotationSequence.Play();
            });
        }
    }
}
