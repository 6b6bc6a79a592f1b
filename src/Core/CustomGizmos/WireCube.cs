/*
 * Draws all twelve edges of an axis-aligned box as gizmo lines. Each edge is a separate pair of
 * corners, offset from center by half of size.
 */
using UnityEngine;

namespace Core.CustomGizmos
{
    public static class WireCube 
    {
        public static void Draw(Vector3 center, Vector3 size, Color color) {
            
            Gizmos.color = color;
            
            // Each consecutive pair is one edge: two corners whose signs differ on exactly one
            // axis. Corners repeat across pairs because every corner touches three edges. For
            // center (0,0,0) and size (2,4,6), P0 is (1,2,3) and P1 is (−1,2,3), the x edge at y =
            // 2, z = 3.
            Vector3 P0 = center + new Vector3(+size.x, +size.y, +size.z) * 0.5f;
            Vector3 P1 = center + new Vector3(-size.x, +size.y, +size.z) * 0.5f;
            
            Vector3 P2 = center + new Vector3(+size.x, +size.y, +size.z) * 0.5f;
            Vector3 P3 = center + new Vector3(+size.x, -size.y, +size.z) * 0.5f;
            
            Vector3 P4 = center + new Vector3(-size.x, -size.y, +size.z) * 0.5f;
            Vector3 P5 = center + new Vector3(-size.x, +size.y, +size.z) * 0.5f;
            
            Vector3 P6 = center + new Vector3(-size.x, -size.y, -size.z) * 0.5f;
            Vector3 P7 = center + new Vector3(-size.x, +size.y, -size.z) * 0.5f;

            Vector3 P8 = center + new Vector3(-size.x, +size.y, +size.z) * 0.5f;
            Vector3 P9 = center + new Vector3(-size.x, +size.y, -size.z) * 0.5f;

            Vector3 P10 = center + new Vector3(+size.x, -size.y, +size.z) * 0.5f;
            Vector3 P11 = center + new Vector3(-size.x, -size.y, +size.z) * 0.5f;
            
            Vector3 P12 = center + new Vector3(+size.x, -size.y, -size.z) * 0.5f;
            Vector3 P13 = center + new Vector3(+size.x, -size.y, +size.z) * 0.5f;
            
            Vector3 P14 = center + new Vector3(+size.x, -size.y, -size.z) * 0.5f;
            Vector3 P15 = center + new Vector3(-size.x, -size.y, -size.z) * 0.5f;

            Vector3 P16 = center + new Vector3(+size.x, +size.y, +size.z) * 0.5f;
            Vector3 P17 = center + new Vector3(+size.x, +size.y, -size.z) * 0.5f;

            Vector3 P18 = center + new Vector3(+size.x, +size.y, -size.z) * 0.5f;
            Vector3 P19 = center + new Vector3(-size.x, +size.y, -size.z) * 0.5f;

            Vector3 P20 = center + new Vector3(-size.x, -size.y, +size.z) * 0.5f;
            Vector3 P21 = center + new Vector3(-size.x, -size.y, -size.z) * 0.5f;
            
            Vector3 P22 = center + new Vector3(+size.x, -size.y, -size.z) * 0.5f;
            Vector3 P23 = center + new Vector3(+size.x, +size.y, -size.z) * 0.5f;
        
            // P0–P1, P10–P11, P14–P15 and P18–P19 run along x. P2–P3, P4–P5, P6–P7 and P22–P23 run
            // along y. P8–P9, P12–P13, P16–P17 and P20–P21 run along z, so each edge is drawn
            // once.
            Gizmos.DrawLine(P0, P1);
            Gizmos.DrawLine(P2, P3);
            Gizmos.DrawLine(P4, P5);
            
            Gizmos.DrawLine(P6, P7);
            Gizmos.DrawLine(P8, P9);
            Gizmos.DrawLine(P10, P11);
            Gizmos.DrawLine(P12, P13);
            Gizmos.DrawLine(P14, P15);
            Gizmos.DrawLine(P16, P17);
            Gizmos.DrawLine(P18, P19);
            Gizmos.DrawLine(P20, P21);
            Gizmos.DrawLine(P22, P23);
        }
    }
}
