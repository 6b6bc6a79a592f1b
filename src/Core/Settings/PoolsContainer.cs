/*
 * Serializable entry that pairs a name and a PoolType with an array of pool data.
 */
using System;

namespace Core.Settings
{
    [Serializable]
    public class PoolsContainer
    {
        public string Name;
        public PoolType PoolContainerType;
        public PoolsContainerData[] PoolsContainerDatas;
    }
}
