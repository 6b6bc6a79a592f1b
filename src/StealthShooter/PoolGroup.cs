using System;
using System.Linq;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class PoolGroup : MonoBehaviour
    {
        [SerializeField] private GameObject[] _prefabs;
        [SerializeField] private int _initElementsCount = 4;

        private Pool[] _pools;

        private void Start()
        {
#if UNITY_EDITOR
            GameObject dublicatedPrefab = _prefabs.GroupBy(p => p).FirstOrDefault(g => g.Count() > 1)?.First();
            if (dublicatedPrefab != null) Debug.LogError($"{gameObject.name} - {dublicatedPrefab} - was found in Pool group Twice", gameObject);
#endif
            InitItems();
        }

        public static PoolGroup Create(GameObject[] prefabs, int initElementsCount = 4, string poolName = "Pool")
        {
            PoolGroup poolGroup = new GameObject(poolName).AddComponent<PoolGroup>();
            poolGroup._prefabs = prefabs;
            poolGroup._initElementsCount = initElementsCount;
            return poolGroup;
        }

        private void InitItems()
        {
            _pools = new Pool[_prefabs.Length];

            for (int i = 0; i < _prefabs.Length; i++)
            {
                GameObject childPool = new GameObject($"Pool({_prefabs[i].name})");
                childPool.transform.SetParent(transform);

                _pools[i] = childPool.AddComponent<Pool>();
                _pools[i].Construct(_prefabs[i], _initElementsCount);
            }
        }

        public T Get<T>(GameObject prefab) where T : class
        {
            Pool pool = _pools.First(pool => pool.Prefab == prefab);
            return pool.Get<T>();
        }

        public T Get<T>(GameObject prefab, Action<T> actionBeforeEnable) where T : class
        {
            Pool pool = _pools.First(pool => pool.Prefab == prefab);
            return pool.Get(actionBeforeEnable);
        }

        public void ReturnAll()
        {
            foreach (var pool in _pools)
            {
                pool.ReturnAll();
            }
        }
    }
}
