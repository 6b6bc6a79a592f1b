/*
 * Draws a closed Catmull-Rom curve through the points as gizmo lines, together with the straight
 * polygon that joins them. Draw calls DisplayCatmullRomSpline once per point. Each call takes four
 * neighbouring points, with indices wrapped by ClampListPos. It then samples GetCatmullRomPosition
 * as t steps from 0 toward 1 by resolution, joining each sample to the one before.
 */
using UnityEngine;

namespace Core.CustomGizmos
{
    public static class CatmullRomSpline
    {
        public static void Draw(Vector3[] points, float resolution = 0.2f, Color? color = null)
        {
            Gizmos.color = color ?? Color.white;
            
            // i runs from 1 through Length. With i = Length, p1 wraps to point 0, so together the
            // calls cover every segment, including the one from the last point back to the first.
            for (int i = 1; i <= points.Length; ++i)
            {
                DisplayCatmullRomSpline(points, i, resolution);
            }
            
            DisplaySimpleLines(points);
        }
        
        private static void DisplaySimpleLines(Vector3[] points)
        {
            for (int i = 0; i < points.Length - 1; ++i)
            {
                Gizmos.DrawLine(points[i], points[i+1]);
            }
            
            // Closes the polygon. An empty array does not get this far without failing, since
            // points[0] throws.
            Gizmos.DrawLine(points[0], points[^1]);
        }
        
        private static void DisplayCatmullRomSpline(Vector3[] points, int pos, float resolution = 0.2f)
        {
            Vector3 p0 = ClampListPos(points, pos - 1);
            Vector3 p1 = ClampListPos(points, pos);
            Vector3 p2 = ClampListPos(points, pos + 1);
            Vector3 p3 = ClampListPos(points, pos + 2);

            // resolution must be positive. With 0.2, t takes 0, 0.2 … 0.8, and float rounding may
            // add one step just below 1. The sample at t = 0 equals p1.
            for (float t = 0; t < 1; t += resolution)
            {
                Vector3 newPos = GetCatmullRomPosition(t, p0, p1, p2, p3);
                
                // p1 is reused as the previous sample, so consecutive samples form a polyline.
                Gizmos.DrawLine(p1, newPos);

                p1 = newPos;
            }
            
            // Finishes at p2, which the polynomial reaches at t = 1, so segments meet end to end.
            Gizmos.DrawLine(p1, p2);
        }

        /// <summary>
        /// Wraps indices into the array: -1 becomes the last point, Length becomes 0, Length + 1
        /// becomes 1 and Length + 2 becomes 2.
        /// </summary>
        private static Vector3 ClampListPos(Vector3[] points, int pos)
        {
            if (pos < 0)
            {
                pos = points.Length - 1;
            }

            if (pos > points.Length)
            {
                pos -= points.Length;
            }

            if (pos > points.Length - 1)
            {
                pos = 0;
            }
            
            return points[pos];
        }

        private static Vector3 GetCatmullRomPosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // Uniform Catmull-Rom polynomial with the basis matrix expanded. At t = 0 the terms
            // reduce to p1, and at t = 1 they reduce to p2.
            Vector3 a = 2f * p1;
            Vector3 b = p2 - p0;
            Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
            Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;

            return 0.5f * (a + b * t + c * (t * t) + d * (t * t * t));
        }
    }
}
