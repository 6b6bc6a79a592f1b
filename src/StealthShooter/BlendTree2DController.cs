/*
 * Drives an Animator between enum-keyed blend-tree states. SetState looks up the matching
 * BlendTreeData and cross-fades to its animator state. It then tweens one or two float parameters,
 * chosen by the data's 1D or 2D type, from their current values to the target over the given
 * duration. Each dimension keeps its own tween, so a new request of the same kind replaces the one
 * in flight, and listeners plus an optional callback are notified through DOTween timing.
 */
using System;
using System.Collections.Generic;
using Core;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public class BlendTree2DController<T> where T : Enum
    {
        private Animator _animator;
        private List<BlendTreeData<T>> _blendTreeDatas;

        private Tween _changeStateTween2D;
        private Tween _changeStateTween1D;
        private Tween _waitOnComplete;
        public Action<T> OnChangedState;
        
        public T LastState { get; private set; }
        public T CurrentState { get; private set; }

        public BlendTree2DController(Animator animator, List<BlendTreeData<T>> blendTreeDatas)
        {
            _animator = animator;
            _blendTreeDatas = blendTreeDatas;
        }

        public void SetState(T state, float duration, Action onComplete = null)
        {
            // Find returns the first entry whose id equals the state, so duplicate ids resolve to
            // the earliest one in the list.
            BlendTreeData<T> blendTreeData = _blendTreeDatas.Find((btd => btd.ScriptableStateId.Equals(state)));
            // A blend tree type other than _1D or _2D changes neither the Animator nor the tracked
            // states, yet the event and callback below still run.
            switch (blendTreeData.BlendTreeType)
            {
                case BlendTreeType._2D:
                {
                    Set2D(duration, blendTreeData);
                    break;
                }
                case BlendTreeType._1D:
                {
                    Set1D(duration, blendTreeData);
                    break;
                }
            }

            // Listeners hear of the change at once, before the parameter tween has run.
            if(OnChangedState != null) OnChangedState(state);
            // The callback runs after duration seconds; an earlier pending one isn't killed, so
            // overlapping calls each fire their own.
            if(onComplete != null) _waitOnComplete = DOVirtual.DelayedCall(duration, () => onComplete());
        }
        
        private void Set2D(float duration, BlendTreeData<T> blendTreeData)
        {
            // кеширование старого состояния
            Vector2 oldState = new Vector2(_animator.GetFloat(blendTreeData.ValueName1), 
                _animator.GetFloat(blendTreeData.ValueName2));
            // устанавливаем состояние
            Vector2 newState = blendTreeData.Value2D;
            // установка анимации
            _animator.CrossFade(blendTreeData.StateName, blendTreeData.CrossFreedRange);
            // обработка твина
            if (_changeStateTween2D != null && _changeStateTween2D.active)
            {
                _changeStateTween2D.Kill();
            }
            // f runs from 1 down to 0 and the lerp goes from the new value toward the old by f, so
            // f=1 is the old pose and f=0 the new; old (0,0), new (1,0.5) at f=0.5 gives
            // (0.5,0.25).
            _changeStateTween2D = DOVirtual.Float(1, 0, duration, f =>
            {
                // With zero or negative duration the target is written directly instead of lerped.
                if (duration > 0)
                {
                    Vector2 state = Vector2.Lerp(newState, oldState, f);
                    _animator.SetFloat(blendTreeData.ValueName1, state.x);
                    _animator.SetFloat(blendTreeData.ValueName2, state.y);
                }
                else
                {
                    _animator.SetFloat(blendTreeData.ValueName1, newState.x);
                    _animator.SetFloat(blendTreeData.ValueName2, newState.y);
                }
            });
            
            // States are recorded when the transition starts, not when the tween ends.
            LastState = CurrentState;
            CurrentState = blendTreeData.ScriptableStateId;
        }

        /// <summary> Установка состояния для одномерного BlendTree </summary>
        public void Set1D(float duration, BlendTreeData<T> blendTreeData)
        {
            // установка нового состояния
            float oldState = _animator.GetFloat(blendTreeData.ValueName1);
            float newState = blendTreeData.Value1D;
            // установка анимации
            _animator.CrossFade(blendTreeData.StateName, blendTreeData.CrossFreedRange);
            // обработка твина
            if (_changeStateTween1D != null && _changeStateTween1D.active)
            {
                _changeStateTween1D.Kill();
            }
            // Same 1-to-0 scheme as the 2D tween: old 2, new 6 at f=0.25 gives 5.
            _changeStateTween1D = DOVirtual.Float(1, 0, duration, f =>
            {
                if (duration > 0)
                {
                    float state = Mathf.Lerp(newState, oldState, f);
                    _animator.SetFloat(blendTreeData.ValueName1, state);
                }
                else
                {
                    _animator.SetFloat(blendTreeData.ValueName1, newState);
                }
            });
            
            LastState = CurrentState;
            CurrentState = blendTreeData.ScriptableStateId;
        }
    }
}
