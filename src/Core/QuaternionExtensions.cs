/*
 * Rotation helpers: per-axis smoothing toward a target, and look-at rotations with a fallback.
 */
using UnityEngine;

namespace Core
{
    public static class QuaternionExtensions
    {
        /// <summary>
        /// Smooths each Euler axis with SmoothDampAngle, which takes the shorter way around 360.
        /// The caller must keep the same currentVelocity between frames, because its components are
        /// updated by ref.
        /// </summary>
        public static Quaternion SmoothDampQuaternion(this Quaternion current, Quaternion target, ref Vector3 currentVelocity, float smoothTime)
        {
            Vector3 c = current.eulerAngles;
            Vector3 t = target.eulerAngles;
            return Quaternion.Euler(
                Mathf.SmoothDampAngle(c.x, t.x, ref currentVelocity.x, smoothTime),
                Mathf.SmoothDampAngle(c.y, t.y, ref currentVelocity.y, smoothTime),
                Mathf.SmoothDampAngle(c.z, t.z, ref currentVelocity.z, smoothTime)
            );
        }

        public static Quaternion LoockTarget(this Vector3 firstPosition, Vector3 target, Vector3 upwards, Quaternion defaultRotation)
        {
            var to = target - firstPosition;

            // A squared length of 0.01 means a distance of 0.1. Closer targets give no usable
            // direction, so the fallback rotation is returned instead.
            if (to.sqrMagnitude <= 0.01f)
            {
                return defaultRotation;
            }

            return Quaternion.LookRotation(to, upwards);
        }

        public static Quaternion LoockTarget(this Vector3 firstPosition, Vector3 target)
        {
            // Uses world up and the identity rotation as defaults.
            return LoockTarget(firstPosition, target, new Vector3(0, 1, 0), Quaternion.identity);
        }
        
        public static Quaternion LoockTarget(this Vector3 firstPosition, Vector3 target, Vector3 upwards)
        {
            return LoockTarget(firstPosition, target, upwards, Quaternion.identity);
        }
        
        public static Quaternion LoockTarget(this Vector3 firstPosition, Vector3 target, Quaternion defaultRotation)
        {
            return LoockTarget(firstPosition, target, new Vector3(0, 1, 0), defaultRotation);
        }
    }
}
