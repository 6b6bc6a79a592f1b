/*
 * Draws a gizmo arrow from pos to pos + direction, whose head is two short strokes angled
 * arrowHeadAngle degrees to either side of the reversed direction.
 */
using UnityEngine;

namespace Core.CustomGizmos
{
    public static class Arrow
    {
        public static void Draw(Vector3 pos, Vector3 direction, Color? color = null, bool doubled = false, float arrowHeadLength = 0.2f,  float arrowHeadAngle = 20f)
        {
            // Gizmos.color is shared state, so the color stays in effect for the caller's later
            // gizmo calls.
            Gizmos.color = color ?? Color.white;
            
            // Turning the look rotation by 180 ± angle about its up axis gives two unit vectors
            // pointing back from the tip. With the default 20° these are the 200° and 160° turns.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
            
            Gizmos.DrawRay(pos, direction);

            // The head sits at the tip; if doubled, a second head at the start point faces back.
            if (doubled)
            {
                Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
                Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
                // Negating the strokes makes them run from pos toward the tip.
                Gizmos.DrawRay(pos, -right * arrowHeadLength);
                Gizmos.DrawRay(pos, -left * arrowHeadLength);
            }
            else
            {
                Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
                Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
            }
        }
    }
}
