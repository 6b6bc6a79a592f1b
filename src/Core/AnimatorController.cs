/*
 * Forwards Animator calls and routes named animation events to callbacks registered in
 * AnimationCallbacks. Each callback receives the kill flag stored by the most recent
 * PlayKillAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class AnimatorController : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private RagdollController _ragdollController;

        private bool _isKilledByPlayer;

        public RagdollController RagdollController => _ragdollController;
        public Dictionary<string, Action<object>> AnimationCallbacks { get; } = new();

        public void SetAnimatorEnable(bool isEnable) => _animator.enabled = isEnable;

        public void SetBool(string name, bool value) => _animator.SetBool(name, value);

        public void SetTrigger(string name) => _animator.SetTrigger(name);

        public void StopGoingCoverMode() => SetBool("isMove", false);

        public void SetWalkSpeed() => _animator.speed = 1f;

        public void PlayKillAnimation(string stateName, bool isKilledByPlayer)
        {
            _isKilledByPlayer = isKilledByPlayer;
            // A disabled Animator raises no animation events, so the startKilled callback is run
            // at once.
            if (!_animator.enabled)
                OnAnimationEvent("startKilled");
            else
                _animator.Play(stateName);
        }

        public void OnAnimationEvent(string eventName)
        {
            // Event names without a registered callback are ignored.
            if (AnimationCallbacks.TryGetValue(eventName, out var callback))
                callback?.Invoke(_isKilledByPlayer);
        }
    }
}
