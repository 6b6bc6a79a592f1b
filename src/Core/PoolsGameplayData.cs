/*
 * Holds one pool container's type and its pools by key. CreatePool stores a new Pool, replacing
 * any entry with that key, and needs Pools to be set first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    internal class PoolsGameplayData
    {
        public PoolType PoolContainerType;
        public Dictionary<string, Pool> Pools;

        public void CreatePool(string key, string name, GameObject prefab,int initCount, Transform parent)
        {
            Pools[key] = Pool.Create(prefab, initCount, name, parent);
        }
    }
}
