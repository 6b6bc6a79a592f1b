/*
 * StartModifier sets the walk speed, completes and kills any earlier tweens, and builds a paused
 * sequence of relative Y turns with a pause after each. After the start delay, RepeatModifier
 * plays it on an endless loop. Yoyo makes two equal turns per cycle, with their sign picked from
 * the current facing; other types make one turn of _rotateOn. For Single, RepeatModifier also
 * hooks itself once to the sequence's step completion, flipping _additionValue to -1 so it is not
 * hooked again.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using Core;

namespace StealthShooter
{
    /// <summary>
    /// Turns the guard in place about the vertical axis on a DOTween loop while its own movement is
    /// switched off; Stop restores movement.
    /// </summary>
    [System.Serializable]
    public class EnemyRotator : IEnemyModifier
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

        /// <summary>
        /// Set to 1 on each start; RepeatModifier sets it to -1 after the first Single run.
        /// </summary>
        private int _additionValue;

        public float RotateOn => _rotateOn;


        public void Init(Enemy enemy, AnimatorController animatorController)
        {
            _enemy = enemy;
            _animatorController = animatorController;
        }
        public void StartModifier(bool isNeedDelay)
        {

            Vector3 nextRotation;
            float delay = _startDalay;
            _additionValue = 1;
            _animatorController.SetWalkSpeed();
            _enemy.MovementOff();
            // Kill(true) first completes the earlier turn, so the guard jumps to where that turn
            // would have ended before the new sequence is built from its facing.
            _startWaitForRotate.Kill(true);
            _modifierSequence.Kill(true);
                     

            if (_modifierLoopType == ModifierLoopType.Yoyo)
            {
                // Facing world +Z, the signed angle to +X is +90, so both turns use +_rotateOn;
                // facing -Z it is -90, and both turns use -_rotateOn.
                if (Vector3.SignedAngle(_enemy.transform.forward, Vector3.right, Vector3.up) < 0)
                {
                 nextRotation = new Vector3(0, -_rotateOn, 0);
                }
                else
                {
                 nextRotation = new Vector3(0, _rotateOn, 0);
                }

                _modifierSequence = DOTween.Sequence().Pause()
                .Append(_enemy.transform.DORotate(nextRotation, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear)

                .Append(_enemy.transform.DORotate(nextRotation, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear);
            }
            else
            {
                nextRotation = new Vector3(0, _rotateOn * _additionValue, 0);

                _modifierSequence = DOTween.Sequence().Pause()
                    .Append(_enemy.transform.DORotate(nextRotation, _rotationTime).SetLoops(1).SetRelative().SetEase(Ease.Linear))
                    .AppendInterval(_delayRotation).SetRelative().SetEase(Ease.Linear);
            }
            

            if (isNeedDelay == false) { delay = 0f; }

            _startWaitForRotate = DOVirtual.DelayedCall(delay, () => RepeatModifier());
        }

        private void RepeatModifier()
        {
            // The sequence waits paused until this call, so its infinite loops are set before it
            // starts.
            _modifierSequence.SetLoops(-1).Play();

            if (_additionValue == 1 && _modifierLoopType == ModifierLoopType.Single)
            {
                _additionValue = -1;
                _modifierSequence.OnStepComplete(() => RepeatModifier());
            }
        }

        public void Stop() 
        {
            // The sequence is killed without completing, which leaves the guard at its current
            // angle.
            _modifierSequence.Kill();
            _enemy.MovementOn();
            _startWaitForRotate.Kill(true);
        }
    }
}
