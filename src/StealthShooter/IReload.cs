using System;
using System.Collections.Generic;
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

            public StrategyClassic(int ammoCount, List<Transform> ammoPoints, Func<Ammo> onReload)
            {
                _nextAmmoPoint = new Queue<Transform>();
                for (int i = 0; i < ammoCount && i < ammoPoints.Count; i++)
                    _nextAmmoPoint.Enqueue(ammoPoints[i]);
                OnReload = onReload;
            }

            public Ammo Reload(Transform shootPoint, Vector3 direction)
            {
                if (_nextAmmoPoint.Count == 0)
                    return null;

                var ammoPoint = _nextAmmoPoint.Dequeue();
                _nextAmmoPoint.Enqueue(ammoPoint);

                var ammo = OnReload();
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
