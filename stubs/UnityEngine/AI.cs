// Stand-in for UnityEngine.AI navigation: NavMeshAgent keeps its own position (its transform's when enabled) and walks
// it in a straight line toward its destination at its speed each frame (no obstacles, no path finding), setting its
// transform from it and facing the way it moves; NavMeshSurface.BuildNavMesh makes
// a NavMeshData whose bounds cover the renderers and colliders under the surface.
namespace UnityEngine.AI
{
    public class NavMeshData : Object
    {
        public Bounds bounds { get; set; }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination, _position;
        bool _isStopped;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public bool hasPath { get; private set; }

        public Vector3 destination
        {
            get { return hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return _isStopped; }
            set
            {
                _isStopped = value;
                if (value)
                    velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// This always returns true and sets hasPath at once, as if a path were ready; Unity's
        /// agent returns false when it is not on a NavMesh and computes the path asynchronously.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        void OnEnable()
        {
            _position = transform.position;
        }

        void OnDisable()
        {
            velocity = Vector3.zero;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            if (!enabled || !hasPath || _isStopped || dt <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = _position, to = _destination - from;
            float distance = to.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                velocity = Vector3.zero;
                transform.position = _position;
                return;
            }
            float step = Mathf.Min(speed * dt, distance - stoppingDistance);
            Vector3 dir = to * (1f / distance);
            transform.position = _position = from + dir * step;
            velocity = dir * (step / dt);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshSurface : MonoBehaviour
    {
        public NavMeshData navMeshData { get; set; }

        public void BuildNavMesh()
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (var r in GetComponentsInChildren<Renderer>())
                Add(r.bounds, ref any, ref min, ref max);
            foreach (var c in GetComponentsInChildren<Collider>())
                Add(c.bounds, ref any, ref min, ref max);
            // With no renderers or colliders beneath the surface, this stub still makes a
            // NavMeshData, with zero-sized bounds at the origin; Unity bakes walkable geometry
            // instead.
            navMeshData = new NavMeshData { name = name, bounds = new Bounds((min + max) * 0.5f, max - min) };
        }

        static void Add(Bounds b, ref bool any, ref Vector3 min, ref Vector3 max)
        {
            Vector3 lo = b.min, hi = b.max;
            if (!any)
            {
                min = lo;
                max = hi;
                any = true;
                return;
            }
            min = new Vector3(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y), Mathf.Min(min.z, lo.z));
            max = new Vector3(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y), Mathf.Max(max.z, hi.z));
        }
    }
}
