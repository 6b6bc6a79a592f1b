/*
 * Replaces the character renderer's material with the serialized one when SetStickman is called.
 */
using UnityEngine;

namespace StealthShooter
{
    public class StickmanSwitcher : MonoBehaviour
    {
        [SerializeField] private Material _material;
        [SerializeField] private SkinnedMeshRenderer _character;
        public void SetStickman()
        {
            _character.material = _material;
        }
    }
}
