/*
 * Draws a fan of gizmo lines from center. The fan sweeps the offset drawFrom − center by angle
 * degrees around normal, so the sector looks filled.
 */
using UnityEngine;

namespace Core.CustomGizmos
{
    public static class SolidCircle
    {
        public static void Draw(Vector3 center, Vector3 normal, Vector3 drawFrom, bool isDrawFromCenter, float angle, float radius, Color? color = null)
        {
            Gizmos.color = color ?? Color.white;
            
            // The offset is not normalized, so each line is |drawFrom − center| × radius long.
            Vector3 from = drawFrom - center;
            Vector3 to = Quaternion.AngleAxis(angle, normal) * from;

            if(isDrawFromCenter == false)
            {
                Gizmos.DrawLine(center, center + from * radius);
            }
            
            int segments = 20;

            // For angle 90, step is 4.5 and lines are drawn at 4.5, 9 … up to about 90. A zero or
            // negative angle skips the loop, leaving only the edge lines.
            float step = angle / segments;

            for(float i = step; i < angle + step; i += step) 
            {
                Vector3 next = Quaternion.AngleAxis(i, normal) * from;
                
                Gizmos.DrawLine(center, center + next * radius);
            }
            
            // Draws the closing edge at exactly angle, in case float steps stop short of it.
            Gizmos.DrawLine(center, center + to * radius);
        }
    }
}
