/*
 * Vector2 helpers: per-component clamping, single-axis setters, path length, radial clamping,
 * random points around a center, and mapping into the XZ plane.
 */
using UnityEngine;

namespace Core
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Takes the upper bound first: x is clamped between bottomLeftBorder.x and
        /// topRightBorder.x, and likewise for y.
        /// </summary>
        public static Vector2 Clamp(this Vector2 value, Vector2 topRightBorder, Vector2 bottomLeftBorder) => new Vector2
        {
            x = Mathf.Clamp(value.x, bottomLeftBorder.x, topRightBorder.x),
            y = Mathf.Clamp(value.y, bottomLeftBorder.y, topRightBorder.y),
        };

        public static Vector2 Clamp01(this Vector2 value)
        {
            return new Vector2
            {
                x = Mathf.Clamp01(value.x),
                y = Mathf.Clamp01(value.y)
            };
        }

        public static Vector2 Set(this Vector2 vector, float value, int indexAxis)
        {
            // The vector is passed by value, so the caller's copy stays unchanged; only index 0 or
            // 1 is valid.
            vector[indexAxis] = value;
            return vector;
        }

        public static Vector2 SetX(this Vector2 vector, float value) => Set(vector, value, (int) Axis.X);
        public static Vector2 SetY(this Vector2 vector, float value) => Set(vector, value, (int) Axis.Y);

        /// <summary>
        /// Return length of path
        /// </summary>
        public static float PathLenght(this Vector2[] path)
        {
            float partLenght = 0, lenght = 0;

            // Adds each segment's length: (0,0), (3,4), (3,10) gives 5 + 6 = 11. Empty or
            // one-point paths give 0.
            for (int i = 0; i < path.Length - 1; i++)
            {
                partLenght = Vector2.Distance(path[i + 1], path[i]);
                lenght += partLenght;
            }

            return lenght;
        }

        /// <summary>
        /// Return moved point inside area circle 
        /// </summary>
        public static Vector2 ClampInsideCircle(this Vector2 point, Vector2 center, float minRadius, float maxRadius)
        {
            var delta = point - center;

            // The outer bound is checked first. A point exactly at center has zero direction, so
            // it comes back as center.
            if (delta.magnitude > maxRadius)
                return center + delta.normalized * maxRadius;

            if (delta.magnitude < minRadius)
                return center + delta.normalized * minRadius;

            return point;
        }

        /// <summary>
        /// Return moved point inside area circle
        /// </summary>
        public static Vector2 ClampInsideCircle(this Vector2 point, Vector3 center, float maxRadius)
        {
            // The Vector3 center becomes a Vector2 through Unity's implicit conversion, dropping
            // z.
            return ClampInsideCircle(point, center, 0, maxRadius);
        }

        public static Vector2 RandomPointInsideCircle(this Vector2 center, float minRadius, float maxRadius)
        {
            Vector2 randomPoint = default;

            var randomAngle = Random.Range(0, 360);
            // The float overload draws the radius anywhere between minRadius and maxRadius,
            // inclusive.
            var randomRadius = Random.Range(minRadius, maxRadius);

            randomPoint.x = Mathf.Cos(randomAngle) * randomRadius + center.x;
            randomPoint.y = Mathf.Sin(randomAngle) * randomRadius + center.y;

            return randomPoint;
        }

        public static Vector2 RandomPointInsideCircle(this Vector2 center, float maxRadius)
        {
            return RandomPointInsideCircle(center, 0, maxRadius);
        }

        public static Vector3 ConvertToVector3XZ(this Vector2 vector)
        {
            // The 2D y maps to world z, and height is 0.
            return new Vector3(vector.x, 0, vector.y);
        }
    }
}
