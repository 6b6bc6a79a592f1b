/*
 * Keeps the loot key count stored in PrefsContainer.LootKey between 0 and _maxKeys, notifies
 * listeners through OnChangedValue after every change, and rolls whether a key may drop.
 */
using System; 
using Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace StealthShooter
{
    public class LootKeysManager : MonoBehaviour
    {
        [SerializeField] private int _maxKeys; 
        [SerializeField] [Range(0, 1)] private float _chenseSpawnKey; 
        public Action OnChangedValue;

        public bool IsFull => PrefsContainer.LootKey >= _maxKeys;

        public void Init()
        {  
            // Lets listeners read the stored count once at start.
            OnChangedValue?.Invoke();
        }  

        public void AddKey(int value = 1)
        {
            // e.g. 4 keys with a max of 5 and AddKey(3) stores 5.
            PrefsContainer.LootKey = Mathf.Clamp(PrefsContainer.LootKey + value, 0, _maxKeys);
            OnChangedValue?.Invoke();
        }

        public void RemoveKey(int value = 1)
        { 
            PrefsContainer.LootKey = Mathf.Clamp(PrefsContainer.LootKey - value, 0, _maxKeys);
            OnChangedValue?.Invoke();
        }

        public bool RandomChance()
        {
            // Both the roll and a non-full count are needed; since Random.value includes 0, a draw
            // of exactly 0 passes even at a chance of 0.
            return UnityEngine.Random.value <= _chenseSpawnKey && PrefsContainer.LootKey < _maxKeys;
        }   
    }
}
