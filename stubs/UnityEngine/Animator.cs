// Stand-in for UnityEngine's Animator: parameters (trigger, bool, float, int) stored by name hash and read back by the
// getters, the state last started by Play/CrossFade, speed; there is no state machine, so a trigger stays set until reset.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;

        public int shortNameHash { get { return hash; } }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, float> _parameters = new Dictionary<int, float>();
        int _stateHash;

        public float speed { get; set; } = 1f;

        // FNV-1a over the UTF-8 bytes, so a name always maps to the same hash.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                h ^= b;
                h *= 16777619;
            }
            return (int)h;
        }

        void Set(int id, float value)
        {
            _parameters[id] = value;
        }

        float Get(int id)
        {
            float v;
            return _parameters.TryGetValue(id, out v) ? v : 0f;
        }

        public void SetTrigger(string name) { Set(StringToHash(name), 1f); }
        public void SetTrigger(int id) { Set(id, 1f); }
        public void ResetTrigger(string name) { Set(StringToHash(name), 0f); }
        public void ResetTrigger(int id) { Set(id, 0f); }
        public void SetBool(string name, bool value) { Set(StringToHash(name), value ? 1f : 0f); }
        public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f); }
        public bool GetBool(string name) { return Get(StringToHash(name)) != 0f; }
        public bool GetBool(int id) { return Get(id) != 0f; }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public float GetFloat(string name) { return Get(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public int GetInteger(string name) { return (int)Get(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Get(id); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { _stateHash = StringToHash(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { _stateHash = stateNameHash; }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { _stateHash = StringToHash(stateName); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { _stateHash = stateHashName; }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { _stateHash = StringToHash(stateName); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { _stateHash = stateHashName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = _stateHash };
        }
    }
}
