/*
 * Holds a traffic movement type and an ordered set of path transforms for other code to read, also
 * in edit mode.
 */
using UnityEngine;

namespace StealthShooter
{
    [ExecuteInEditMode]
    public class TrafficPath : MonoBehaviour
    {
        [SerializeField] private Core.MovementTrafficType _movementTrafficType;
        [SerializeField] Transform[] _path;
        public Core.MovementTrafficType MovementTrafficType => _movementTrafficType;
        public Transform[] Path => _path;
    }
}
