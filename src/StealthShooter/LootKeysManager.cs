using System; 
using SyraRel;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    /// <summary>
    /// This is a stub. It stores no keys, and RandomChance always returns false.
    /// </summary>
    public class LootKeysManager : MonoBehaviour
    {
        [SerializeField] private int _maxKeys; 
        [SerializeField] [Range(0, 1)] private float _chenseSpawnKey; 
        public Action OnChangedValue;

        public void Init()
        {  
        }  

        public void AddKey(int value = 1)
        {

        }

        public void RemoveKey(int value = 1)
        { 
        }

        public bool RandomChance()
        {
            return false;
        }   
    }
}
