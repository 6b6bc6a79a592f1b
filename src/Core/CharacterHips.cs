/*
 * Destroys each Joint on its own GameObject, which frees that body from its joints.
 */
using UnityEngine;

namespace Core
{
    public class CharacterHips : MonoBehaviour
    {
        public void DetachJoints()
        {
            foreach (var joint in GetComponents<Joint>())
                Destroy(joint);
        }
    }
}
