/*
 * Init creates one child Pool per environment prefab and registers it with a ControlledRandom.
 * GetRandomSpawnPoint takes a pool from it, places a chunk ahead of the target and returns the
 * world position of one unused enemy spawn point in that pool's chunk. FixedUpdate reads the
 * active list that Init creates, so Init must run first.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace StealthShooter
{
    /// <summary>
    /// Spawns pooled environment chunks 30 units ahead of the target and takes them back once they
    /// are farther from the target than one and a half times the chunk's diagonal.
    /// </summary>
    public class RuntimeEnvironmantController : MonoBehaviour
    {
        [SerializeField] private GameObject[] _environments;
        [SerializeField] private Transform _target;
        [SerializeField] private int _startElementsCount = 4;
        private ControlledRandom<Pool> _controlledRandom;
        private List<RuntimeEnvironmentObject> _activeEnvironments;


        public void Init()
        {
            _activeEnvironments = new List<RuntimeEnvironmentObject>();
            _controlledRandom = new ControlledRandom<Pool>();

            for (int i = 0; i < _environments.Length; i++)
            {
                GameObject childPool = new GameObject($"Pool({_environments[i].name})");
                childPool.transform.SetParent(transform);

                var pool = childPool.AddComponent<Pool>();
                pool.Construct(_environments[i], _startElementsCount);
                _controlledRandom.Add(pool);
            }
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < _activeEnvironments.Count; i++)
            {
                var environmentObject = _activeEnvironments[i];
                float distance = (_target.position - environmentObject.transform.position).sqrMagnitude;
                // For example, Size (10, 0, 20) scaled by 1.5 is (15, 0, 30), with squared length
                // 1125, about 33.5 units, so a chunk placed 30 units ahead is kept.
                float boundsSqr = (environmentObject.Size * 1.5f).sqrMagnitude;
                // Both sides are squared; a chunk within one and a half times its diagonal stays.
                if (distance <= boundsSqr)
                    continue;

                environmentObject.PoolableElement.Return();
                _activeEnvironments.RemoveAt(i);
            }
        }

        public Vector3? GetRandomSpawnPoint(int side = 0)
        {
            // With no pool available, there is no spawn point.
            if (!_controlledRandom.Get(out var environmentPool))
                return null;

            // Every chunk from this pool is returned before one is taken.
            environmentPool.ReturnAll();
            environmentPool.Get(chunk =>
            {
                chunk.transform.position = _target.transform.position + new Vector3(0, 0, 30);
                _activeEnvironments.Add(chunk.GetComponent<RuntimeEnvironmentObject>());
            });
            Transform spawnPoint = environmentPool.GetComponentInChildren<RuntimeEnvironmentObject>().GetRandomSpawnPoint();
            // The chosen point is removed from the chunk's unused list, so the next call picks
            // another. When none remain, the point is null and so is the result.
            environmentPool.GetComponentInChildren<RuntimeEnvironmentObject>().UseSpawnPoint(spawnPoint);

            if (spawnPoint == null)
                return null;

            return spawnPoint.position;
        }
    }
}
