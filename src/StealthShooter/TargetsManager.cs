/*
 * Keeps pooled on-screen markers that follow scene objects, grouped by TargetType. EnableTarget
 * takes a TargetShoot from the pool, records it under its type and attaches it to a transform with
 * an offset and the UI camera. DisableTarget undoes those steps in reverse. EnableEnemyTarget
 * builds an enemy marker on top of EnableTarget and can release every enemy marker when that enemy
 * dies. The Odin SerializedMonoBehaviour base lets the dictionary field be serialized.
 */
using System;
using System.Collections.Generic;
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    public class TargetsManager : SerializedMonoBehaviour
    {
        [SerializeField]
        private Camera _uiCamera;
        [SerializeField]
        private Pool _targetShootPool;
        /// <summary>
        /// Lists are created lazily by Add. A type that has never been enabled has no entry at all.
        /// </summary>
        [SerializeField]
        private Dictionary<TargetType, List<TargetShoot>> _typeToTargets = new Dictionary<TargetType, List<TargetShoot>>();
        
        public TargetShoot EnableTarget(Transform follow, TargetType targetType, Vector3 offset)
        {
            var target = _targetShootPool.Get<TargetShoot>(null);
            
            Add(targetType, target);
            
            target.Enable(follow, offset, _uiCamera);
            
            return target;
        }
        
        public TargetShoot EnableEnemyTarget(Enemy enemy, Action onKilledEnemy = null, bool isDisableAfterKill = true)
        {
            // The marker sits at agent radius + 0.3 above the enemy's pivot; a radius of 0.5 puts
            // it 0.8 units up.
            return EnableTarget(enemy.transform, TargetType.Enemy, new Vector3(0f, enemy.Agent.radius + 0.3f, 0f))
                .SubscribeToHpChange(
                    enemy,
                    () =>
                    {
                        // On death the caller is told; with isDisableAfterKill every Enemy marker
                        // is released, not just this one.
                        onKilledEnemy?.Invoke();

                        if (isDisableAfterKill)
                        {
                            DisableAllTargets(TargetType.Enemy);
                        }
                    });
        }
        
        /// <summary>
        /// The caller must pass the type the target was enabled with. A type that was never added
        /// throws KeyNotFoundException on the lookup below. Any other type leaves the target in its
        /// original list, where Remove just returns false.
        /// </summary>
        public void DisableTarget(TargetShoot target, TargetType targetType)
        {
            target.Disable();
            
            _targetShootPool.Return(target.gameObject);
            
            _typeToTargets[targetType].Remove(target);
        }
        
        public void DisableAllTargets()
        {
            // Only the lists are modified during this loop, never the dictionary, so enumerating
            // the dictionary is not invalidated.
            foreach (var targetsItem in _typeToTargets)
            {
                // The loop runs backwards because DisableTarget removes from this same list; a
                // forward loop would skip every other target.
                for (var i = targetsItem.Value.Count - 1; i >= 0; i--)
                {
                    var target = targetsItem.Value[i];

                    DisableTarget(target, targetsItem.Key);
                }
            }
        }
        
        public void DisableAllTargets(TargetType targetType)
        {
            // An unknown type is a no-op here, unlike in DisableTarget.
            if (_typeToTargets.TryGetValue(targetType, out var targets))
            {
                for (var i = targets.Count - 1; i >= 0; i--)
                {
                    var target = targets[i];

                    DisableTarget(target, targetType);
                }
            }
        }
        
        private void Add(TargetType type, TargetShoot target)
        {
            if (_typeToTargets.TryGetValue(type, out List<TargetShoot> targets))
            {
                targets.Add(target);
            }
            else
            {
                List<TargetShoot> newTargets = new List<TargetShoot>()
                {
                    target
                };

                _typeToTargets.Add(type, newTargets);
            }
        }
    }
}
