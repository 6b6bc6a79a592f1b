using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using Core;

namespace StealthShooter
{
    /// <summary>
    /// MonoBehaviour form of the rotator with the same timing rules; turn direction and looping
    /// behave identically.
    /// </summary>
    public class EnemyRotator__ : MonoBehaviour, IEnemyModifier
    {
        [SerializeField] private float _rotateOn;
        [SerializeField] private float _startDalay;
        [SerializeField] private float _delayRotation;
        [SerializeField] private float _rotationTime;

        [SerializeField] private ModifierLoopType _modifierLoopType;

        private AnimatorController _animatorController;

        private Enemy _enemy;
        private Tween _startWaitForRotate;
        private Sequence _modifierSequence;

        private int _additionValue;

        public void Init(Enemy enemy, AnimatorController animatorController)
        {
            _enemy = enemy;
            _animatorController = animatorController;
        }

        public void StartModifier(bool isNeedDelay)
        {
            Vector3 nextPosition;
            float delay = _startDalay;
            _additionValue = 1;
            _animatorController.SetWalkSpeed();
            _enemy.MovementOff();
            // Old tweens are completed and killed first so restarting never stacks sequences on
            // one transform.
            _startWaitForRotate.Kill(true);
            _modifierSequence.Kill(true);

            if (_modifierLoopType == ModifierLoopType.PingPong)
            {
                // The sign of the angle against world right picks which way the turn goes.
                bool isTurnedLeft = Vector3.SignedAngle(_enemy.transform.forward, Vector3.right, Vector3.up) < 0;
                nextPosition = new Vector3(0, 0, isTurnedLeft ? -_rotateOn : _rotateOn);

                // Two relative turns in the same direction, each followed by a pause, form one
                // pass.
                _modifierSequence = DOTween.Sequence()
                    .Append(_enemy.transform.DORotate(nextPosition, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                    .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear)
                    .Append(_enemy.transform.DORotate(nextPosition, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                    .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear);
            }
            else
            {
                nextPosition = new Vector3(0, 0, _rotateOn * _additionValue);

                _modifierSequence = DOTween.Sequence()
                    .Append(_enemy.transform.DORotate(nextPosition, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                    .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear);
            }

            if (isNeedDelay == false) { delay = 0f; }

            // Looping starts only after this call, so the first pass runs once before it.
            _startWaitForRotate = DOVirtual.DelayedCall(delay, () => RepeatModifier());
        }

        private void RepeatModifier()
        {
            _modifierSequence.SetLoops(-1);

            // In Single mode this runs a second time on the first step completion, then stops
            // re-registering because additionValue is -1.
            if (_additionValue == 1 && _modifierLoopType == ModifierLoopType.Single)
            {
                _additionValue = -1;
                _modifierSequence.OnStepComplete(() => RepeatModifier());
            }
        }

        public void Stop()
        {
            _modifierSequence.Kill();
            _enemy.MovementOn();
            _startWaitForRotate.Kill(true);
        }
    }
}
