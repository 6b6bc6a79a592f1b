/*
 * Supplies the projectile for each shot through interchangeable reload strategies. The classic
 * strategy cycles through a fixed set of ammo points, hands the previous projectile back before
 * asking its factory callback for a new one, and sets the new one at the shoot point facing the
 * shot direction. The poison strategy forwards each call to the strategy it wraps.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public interface IReload
    {
        Ammo Reload(Transform shootPoint, Vector3 direction);

        public class StrategyClassic : IReload
        {
            public Queue<Transform> _nextAmmoPoint;
            public Func<Ammo> OnReload;
            private Ammo _lastAmmo;

            public StrategyClassic(int ammoCount, List<Transform> ammoPoints, Func<Ammo> onReload)
            {
                _nextAmmoPoint = new Queue<Transform>();
                // Uses at most ammoCount points, so an ammoCount of 3 with five points keeps only
                // the first three.
                for (int i = 0; i < ammoCount && i < ammoPoints.Count; i++)
                    _nextAmmoPoint.Enqueue(ammoPoints[i]);
                OnReload = onReload;
            }

            public Ammo Reload(Transform shootPoint, Vector3 direction)
            {
                if (_nextAmmoPoint.Count == 0)
                    return null;

                // Dequeue then enqueue rotates the queue, so points A, B, C are used in the order
                // A, B, C, A.
                var ammoPoint = _nextAmmoPoint.Dequeue();
                _nextAmmoPoint.Enqueue(ammoPoint);

                // The ammo shot before goes back to its pool first, as a thrown knife does, so one that
                // hit nothing is not lost.
                if (_lastAmmo != null)
                    _lastAmmo.GetComponent<PoolableElement>().Return();

                var ammo = _lastAmmo = OnReload();
                ammo.transform.SetParent(ammoPoint.parent, true);
                ammo.transform.position = shootPoint.position;
                ammo.transform.rotation = Quaternion.LookRotation(direction);
                return ammo;
            }
        }

        public class StrategyPoison : IReload
        {
            public IReload Strategy;

            public StrategyPoison(IReload strategy)
            {
                Strategy = strategy;
            }

            public Ammo Reload(Transform shootPoint, Vector3 direction) => Strategy.Reload(shootPoint, direction);
        }
    }
}
