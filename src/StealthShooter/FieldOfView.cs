/*
 * Gives a guard a vision cone and draws it as a mesh. FindVisibleTargets keeps target-layer
 * colliders inside the radius and half-angle that no obstacle ray blocks. DrawFieldOfView sweeps
 * rays across the cone, adds bisected edge points from FindEdge and rebuilds a fan mesh.
 * UpdateEnemyFOV binds the enemy list and StartAlert on its first call; after that, an alerted
 * guard only redraws, while other guards also search through UpdateFOV. Start must run before any
 * drawing, since it creates the mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace StealthShooter
{
    public class FieldOfView : MonoBehaviour
    {

        [SerializeField] private float _viewRadius;
        /// <summary>
        /// Full width of the cone in degrees; each test compares against half of it, so 90 means 45
        /// either side.
        /// </summary>
        [SerializeField, Range(0, 350)] private float _viewAngle;

        [SerializeField] private LayerMask _targetMask;
        [SerializeField] private LayerMask _obstacleMask;

        [SerializeField, Space]
        private float _meshResolution;
        [SerializeField] private float _edgeResolveIteractions;
        [SerializeField] private float _edgeDstThreshold;

        [SerializeField] private MeshFilter _viewMeshFilter;
        [SerializeField] private MeshRenderer _meshRenderer;

        [SerializeField, Space] private List<Transform> _visibleTargets = new List<Transform>();
        [SerializeField] private Color _alertColor;

        private Mesh _viewMesh;
        private List<Enemy> _targetEnemies;
        /// <summary>
        /// Null until the first checker call records the colour to return to.
        /// </summary>
        private Color? _startColor;

        /// <summary>
        /// Called with the seen point, whether that point belongs to a ragdoll, and a third flag
        /// that UpdateFOV passes as false.
        /// </summary>
        public Action<Vector3, bool, bool> StartAlert;

        public float ViewRadius => _viewRadius;
        public float ViewAngle => _viewAngle;

        public List<Transform> VisibleTargets => _visibleTargets;
        public Color CurrentColor => _meshRenderer.material.color;
        public float RangeVision => _viewRadius;

        private void Start()
        {
            _viewMesh = new Mesh();
            _viewMesh.name = "View Mesh";
            _viewMeshFilter.mesh = _viewMesh;
        }

        public void SetColor(Color color, float changeTime) 
        {
            _meshRenderer.material.DOColor(color, changeTime);        
        }

        public void SetEnableTargetEnemyesList(List<Enemy> enemies)
        {
            _targetEnemies = enemies;
        }

        /// <summary>
        /// Uses the given eye's position and forward rather than this transform's, with no distance
        /// limit; in a 90 degree cone, a point exactly 45 degrees off counts as outside.
        /// </summary>
        public bool IsInFieldOfView(Transform eye, Vector3 point)
        {
            Vector3 dirToPoint = (point - eye.position).normalized;
            if (Vector3.Angle(eye.forward, dirToPoint) >= _viewAngle / 2) return false;
            return !Physics.Raycast(eye.position, dirToPoint, Vector3.Distance(eye.position, point), _obstacleMask);
        }

        public void UpdateFOV()
        {
            FindVisibleTargets();
            DrawFieldOfView();

            // Stops at the first target, in OverlapSphere order, that does not belong to a listed
            // enemy, so each call raises at most one alert. A ragdoll part of an unlisted enemy is
            // reported as a seen body. _targetEnemies must already be set.
            foreach (Transform target in _visibleTargets)
            {
                EnemyRagdollComponent ragdollComponent = target.GetComponentInParent<EnemyRagdollComponent>();
                Enemy owner = ragdollComponent != null ? ragdollComponent.Enemy : null;
                if (owner != null && _targetEnemies.Contains(owner)) continue;

                StartAlert?.Invoke(target.position, ragdollComponent != null, false);
                return;
            }
        }

        public void UpdateEnemyFOV(Enemy enemy)
        {
            // Both ??= bindings take effect only on the first call; later calls keep the first
            // list and the first guard's handler.
            _targetEnemies ??= EnemiesController.Instance.AllEnemeis;
            StartAlert ??= (point, isSeeBody, isInst) => enemy.StartAlert(enemy.GetAlertPoint(point), isSeeBody, isInst);

            if (enemy.IsAlert) DrawFieldOfView();
            else UpdateFOV();
        }

        public void EnableChecker(Enemy enemy)
        {
            // Records the colour before the first tint so DisableChecker can restore it; the 0.3
            // second change runs as a DOTween colour tween.
            _startColor ??= CurrentColor;
            SetColor(_alertColor, 0.3f);
        }

        public void DisableChecker(Enemy enemy)
        {
            _startColor ??= CurrentColor;
            SetColor(_startColor.Value, 0.3f);
        }

        /// <summary>
        /// Converts yaw in degrees to a flat unit vector: 0 gives +Z and 90 gives +X. A local angle
        /// first adds this object's yaw.
        /// </summary>
        public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
        {
            if (!angleIsGlobal)
            {
                angleInDegrees += transform.eulerAngles.y;
            }

            return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
        }

        public void FindVisibleTargets()
        {
            // Cleared on each pass, so the list holds only targets seen now, and a transform with
            // several colliders is listed once.
            _visibleTargets.Clear();
            Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position, _viewRadius, _targetMask);

            for (int i = 0; i < targetsInViewRadius.Length; i++)
            {
                Transform target = targetsInViewRadius[i].transform;
                Vector3 dirToTarget = (target.position - transform.position).normalized;

                if (Vector3.Angle(transform.forward, dirToTarget) < _viewAngle / 2)
                {
                    float distanceToTarget = Vector3.Distance(transform.position, target.position);

                    // The ray stops at the target's position, so obstacles behind the target do
                    // not hide it.
                    if (!Physics.Raycast(transform.position, dirToTarget, distanceToTarget, _obstacleMask))
                    {
                        if (_visibleTargets.Contains(target) == false)
                        {
                            _visibleTargets.Add(target);
                        }          
                    }
                    else 
                    {
                        if (_visibleTargets.Contains(target) == true)
                        {
                            _visibleTargets.Remove(target);
                        }                      
                    }
                }
                else 
                {
                    if (_visibleTargets.Contains(target) == true)
                    {
                        _visibleTargets.Remove(target);
                    }
                }
            }
        }

        public void DrawFieldOfView()
        {
            // Both ends get a ray: 18 steps give 19 rays, from yaw minus half the angle to yaw
            // plus half.
            int stepCount = Mathf.RoundToInt(_viewAngle * _meshResolution);
            float stepAngleSize = _viewAngle / stepCount;
            List<Vector3> viewPoints = new List<Vector3>();

            ViewCastInfo oldViewCast = new ViewCastInfo();


            for (int i = 0; i <= stepCount; i++)
            {
                float angle = transform.eulerAngles.y - _viewAngle / 2 + stepAngleSize * i;
                ViewCastInfo newViewCast = GetViewCast(angle, _obstacleMask);

                if (i > 0)
                {
                    bool edgeDstThresholdExceeded = Mathf.Abs(oldViewCast.dst - newViewCast.dst) > _edgeDstThreshold;

                    // An edge lies between two rays when one hits and the other misses, or when
                    // both hit at distances that differ by more than _edgeDstThreshold.
                    if (oldViewCast.hit != newViewCast.hit || (oldViewCast.hit && newViewCast.hit && edgeDstThresholdExceeded))
                    {
                        EdgeInfo edge = FindEdge(oldViewCast, newViewCast);

                        // FindEdge leaves a side at Vector3.zero when bisection never moved it,
                        // and such points are skipped.
                        if (edge.pointA != Vector3.zero)
                        {
                            viewPoints.Add(edge.pointA);
                        }

                        if (edge.pointB != Vector3.zero)
                        {
                            viewPoints.Add(edge.pointB);
                        }
                    }
                }


                // Swept points are raised 0.5 units in world Y, unlike edge points.
                viewPoints.Add(newViewCast.point + new Vector3(0f, 0.5f, 0f));
                oldViewCast = newViewCast;
            }

            // Vertex 0 is this object's origin, and every triangle fans out from it: 19 points
            // give 20 vertices and 18 triangles.
            int vertexCount = viewPoints.Count + 1;
            Vector3[] vertices = new Vector3[vertexCount];
            int[] triangles = new int[(vertexCount - 2) * 3];

            vertices[0] = Vector3.zero;

            for (int i = 0; i < vertexCount - 1; i++)
            {
                // Mesh vertices are stored relative to this transform, matching the origin at
                // vertex 0.
                vertices[i + 1] = transform.InverseTransformPoint(viewPoints[i]);

                if (i < vertexCount - 2)
                {
                    triangles[i * 3] = 0;
                    triangles[i * 3 + 1] = i + 1;
                    triangles[i * 3 + 2] = i + 2;
                }
            }

            _viewMesh.Clear();
            _viewMesh.vertices = vertices;
            _viewMesh.triangles = triangles;
            _viewMesh.RecalculateNormals();


        }

        private ViewCastInfo GetViewCast(float gloabalAngle, LayerMask layerMask)
        {
            Vector3 dir = DirFromAngle(gloabalAngle, true);
            RaycastHit hit;

            // A miss yields the point at full radius with a distance equal to the radius, so
            // misses compare as far rays.
            if (Physics.Raycast(transform.position, dir, out hit, _viewRadius, layerMask))
            {
                return new ViewCastInfo(true, hit.point, hit.distance, gloabalAngle);
            }
            else
            {
                return new ViewCastInfo(false, transform.position + dir * _viewRadius, _viewRadius, gloabalAngle);
            }
        }

        /// <summary>
        /// Bisects the angle between two rays over _edgeResolveIteractions steps. A probe that
        /// matches the min side (same hit state, distance within threshold) moves the min bound;
        /// any other probe moves the max bound. Four steps over a 5 degree gap narrow it to about
        /// 0.31 degrees.
        /// </summary>
        private EdgeInfo FindEdge(ViewCastInfo minViewCast, ViewCastInfo maxViewCast)
        {
            float minAngle = minViewCast.angle;
            float maxAngle = maxViewCast.angle;

            Vector3 minPoint = Vector3.zero;
            Vector3 maxPoint = Vector3.zero;

            for (int i = 0; i < _edgeResolveIteractions; i++)
            {
                float angle = (minAngle + maxAngle) / 2f;
                ViewCastInfo newViewCast = GetViewCast(angle, _obstacleMask);

                bool edgeDstThresholdExceeded = Mathf.Abs(minViewCast.dst - newViewCast.dst) > _edgeDstThreshold;

                if (newViewCast.hit == minViewCast.hit && !edgeDstThresholdExceeded)
                {
                    minAngle = angle;
                    minPoint = newViewCast.point;
                }
                else
                {
                    maxAngle = angle;
                    maxPoint = newViewCast.point;
                }
            }

            return new EdgeInfo(minPoint, maxPoint);
        }

        public struct ViewCastInfo
        {
            public bool hit;
            public Vector3 point;
            public float dst;
            public float angle;

            public ViewCastInfo(bool hit, Vector3 point, float dst, float angle)
            {
                this.hit = hit;
                this.point = point;
                this.dst = dst;
                this.angle = angle;
            }
        }

        public struct EdgeInfo
        {
            public Vector3 pointA;
            public Vector3 pointB;

            public EdgeInfo(Vector3 pointA, Vector3 pointB)
            {
                this.pointA = pointA;
                this.pointB = pointB;
            }
        }
    }
}
