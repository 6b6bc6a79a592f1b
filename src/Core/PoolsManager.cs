/*
 * Scene pool registry. Awake sets Instance, and Init must run before any lookup because it creates
 * the dictionary. For each container in the settings, Init creates a child GameObject and a
 * PoolsGameplayData keyed by the name of the container's PoolType value, then fills it with one
 * Pool per entry. Lookups use the key enum's type name to find the container and the key value's
 * name to find the pool.
 */
using System;
using System.Collections.Generic;
using Core.Settings;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Core
{
    public class PoolsManager : MonoBehaviour
    {
        public static PoolsManager Instance { get; private set; }
        
        private Dictionary<string, PoolsGameplayData> _keyToPoolData;

        private void Awake() => Instance = this;

        public void Init(PoolSettingsManager poolSettings)
        {
            _keyToPoolData = new Dictionary<string, PoolsGameplayData>();

            poolSettings.PoolsContainers.ForEach(AddPoolsContainer);
        }

        public Pool GetPool<T>(T key)
        {
            // With a key of enum type Fx and value Spark, this finds container "Fx" and then pool
            // "Spark". A missing name throws KeyNotFoundException.
            string typeName = typeof(T).Name;
            
            return _keyToPoolData[typeName].Pools[key.ToString()];
        }

        public T GetElement<T, E>(E key)
            where T : class
            where E : Enum
        {
            var elementData = GetPool(key).Get();

            // Takes the pooled item itself when it is already a T (the GameObject overload), and
            // otherwise looks for a T component on it.
            if (!((elementData as T ?? elementData.GetComponent<T>()) is T element))
            {
                // The item goes back to the pool it came from, so a failed type lookup keeps
                // nothing checked out.
                GetPool(key).Return(elementData);

                return null;
            }
            
            return element;
        }

        public GameObject GetElement<E>(E key)
            where E : Enum
        {
            return GetElement<GameObject, E>(key);
        }
        
        public void ReturnAll()
        {
            // Sends back every item of every pool in every container.
            _keyToPoolData.ForEach((key, data) =>
            {
                data.Pools.ForEach((_, pool) => pool.ReturnAll());
            });
        }
        
        private void AddPoolsContainer(PoolsContainer container)
        {
            GameObject parentContainer = new GameObject(container.Name);

            // Setting parent keeps world position. Each container's objects are grouped under this
            // manager in the hierarchy.
            parentContainer.transform.parent = transform;   
            
            // A second container with the same type replaces this entry, while the GameObject made
            // for the earlier one remains.
            _keyToPoolData[container.PoolContainerType.ToString()] = new()
            {
                Pools = new(),
                PoolContainerType = container.PoolContainerType
            };
            
            container.PoolsContainerDatas.ForEach(AddPool);

            void AddPool(PoolsContainerData data, int i)
            {
                // The pool name is both the lookup key and the pool's own name.
                _keyToPoolData[container.PoolContainerType.ToString()].CreatePool(
                    data.PoolName,
                    data.PoolName,
                    data.PoolPrefab,
                    data.InitCount,
                    parentContainer.transform);
            }
        }
    }
}
