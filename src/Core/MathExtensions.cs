/*
 * Angle helpers that fold values beyond ±360 back by one turn and clamp.
 */
using UnityEngine;

namespace Core
{
    public static class MathExtensions
    {
        public static float ClampAngle(this float angle, float min, float max)
        {
            // Only one turn is removed: -400 becomes -40, but -800 becomes -440.
            if (angle < -360.0f)
                angle += 360f;

            if (angle > 360.0f)
                angle -= 360f;

            return Mathf.Clamp(angle, min, max);
        }

        public static float GetCorrectAngle(this float angle)
        {
            if (angle < -360.0f)
                angle += 360f;

            if (angle > 360.0f)
                angle -= 360f;

            return angle;
        }

        public static float ModularClamp(this float val, float min, float max, float rangemin = -180f, float rangemax = 180f)
        {
            // Clamps to min and max directly.
            return Mathf.Clamp(val, min, max);
        }
    }
}
