/*
 * Picks random points on a segment that runs along world z through the object, from z - _size to z
 * + _size, and draws that segment as a gizmo.
 */
using UnityEngine;
namespace StealthShooter
{
    public class LineRandomPoint : MonoBehaviour
    {

        [SerializeField] private float _size;
        private Vector3 _firstPoint => new Vector3(transform.position.x, transform.position.y, transform.position.z - _size);
        private Vector3 _secondPoint => new Vector3(transform.position.x, transform.position.y, transform.position.z + _size);
        /// <summary>
        /// Both ends share x and y, so only z varies; with z 10 and _size 3 the point has a z
        /// between 7 and 13.
        /// </summary>
        public Vector3 RandomPoint => new Vector3(UnityEngine.Random.Range(_firstPoint.x, _secondPoint.x), UnityEngine.Random.Range(_firstPoint.y, _secondPoint.y), UnityEngine.Random.Range(_firstPoint.z, _secondPoint.z));

        public bool TryGetRandomPoint(out Vector3 point)
        {
            point = RandomPoint;
            // Always returns true.
            return true;
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawLine(_firstPoint, _secondPoint);
            Gizmos.color = Color.red;
        }
    }
}
