/*
 * Serializable pool entry: a name, an initial count and a prefab.
 */
using System;
using UnityEngine;

namespace Core.Settings
{
    [Serializable]
    public class PoolsContainerData
    {
        public string PoolName;
        public int InitCount;
        public GameObject PoolPrefab;
    }
}
