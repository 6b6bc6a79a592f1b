/*
 * Picks random positions inside an axis-aligned box centred on the object's position, optionally
 * dropped onto whatever a downward physics raycast hits, and draws that box as a translucent
 * gizmo. The box ignores rotation and scale, and _size holds its full extents.
 */
using System;
using UnityEngine;

namespace StealthShooter
{
    public class BoxRandomPoint : MonoBehaviour
    {
        [SerializeField] private Vector3 _size;
        public bool useGround;

        public Vector3 RandomPoint
        {
            get
            {
                // Each axis is sampled within half the size on either side; for example, x at 10
                // with a size of 4 gives a value from 8 to 12.
                var xPos = UnityEngine.Random.Range(transform.position.x - _size.x * 0.5f, transform.position.x + _size.x * 0.5f);
                var yPos = UnityEngine.Random.Range(transform.position.y - _size.y * 0.5f, transform.position.y + _size.y * 0.5f);
                var zPos = UnityEngine.Random.Range(transform.position.z - _size.z * 0.5f, transform.position.z + _size.z * 0.5f);
                return new Vector3(xPos, yPos, zPos);
            }
        }

        public bool TryGetRandomPoint(out Vector3 point)
        {
            point = RandomPoint;
            if (!useGround)
                return true;

            // The ray starts at the top face of the box above the sampled x and z, so the random y
            // is discarded. It has no length limit, so the point can lie below the box, and false
            // is returned only when nothing is hit.
            Vector3 origin = new Vector3(point.x, transform.position.y + _size.y * 0.5f, point.z);
            if (!Physics.Raycast(origin, Vector3.down, out RaycastHit hit))
                return false;

            point = hit.point;
            return true;
        }

        public void SetActiveCollider(bool isActive)
        {
            Collider boxCollider = GetComponent<Collider>();
            if (boxCollider != null)
                boxCollider.enabled = isActive;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
            Gizmos.DrawCube(transform.position, _size);
        }
    }
}
