/*
 * Moves the object forever along a Catmull-Rom path through the local positions of the _path
 * transform's descendants, with each loop lasting _duration seconds.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class InfinityFinger :MonoBehaviour
    {
        [SerializeField] private Transform _path;
        [SerializeField] private float _duration;

        private void Start()
        {
            // GetComponentsInChildren includes _path itself, so it is filtered out; the points
            // follow hierarchy order and include deeper descendants.
            Vector3[] points = _path.GetComponentsInChildren<Transform>()
                .Where(tr => tr != _path)
                .Select(tr => tr.localPosition)
                .ToArray();

            transform.DOLocalPath(points, _duration, PathType.CatmullRom).SetLoops(-1);
        }
    }
}
