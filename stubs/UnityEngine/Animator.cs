// Stand-in for UnityEngine's Animator: parameters (trigger, bool, float) stored by name hash, floats read back by
// GetFloat, the state last started by Play/CrossFade, speed; there is no state machine, so a trigger stays set.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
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
        public void SetBool(string name, bool value) { Set(StringToHash(name), value ? 1f : 0f); }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public float GetFloat(string name) { return Get(StringToHash(name)); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { _stateHash = StringToHash(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { _stateHash = stateNameHash; }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { _stateHash = StringToHash(stateName); }
    }
}
