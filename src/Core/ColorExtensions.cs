/*
 * Color helpers: copy with a new alpha, and conversion to and from "#RRGGBBAA" hex text.
 */
using System;
using UnityEngine;

namespace Core
{
    public static class ColorExtensions
    {
        public static Color SetColotAlpha(this Color color, float alpha)
        {
            var c = color;
            c.a = alpha;
            return c;
        }

        public static string ToHex(this Color color)
        {
            // Each channel is scaled to 0–255 and truncated by the byte cast. Color(1, 0.5, 0, 1)
            // gives #FF7F00FF, since 127.5 becomes 127.
            return $"#{(byte) (color.r * 255):X2}{(byte) (color.g * 255):X2}{(byte) (color.b * 255):X2}{(byte) (color.a * 255):X2}";
        }

        public static Color ToColor(this string hex)
        {
            // Expects a leading character followed by exactly four two-digit hex pairs; a shorter
            // string makes Substring throw.
            var colorstring = new[]
            {
                hex.Substring(1, 2),
                (hex.Substring(3, 2)),
                (hex.Substring(5, 2)),
                (hex.Substring(7, 2))
            };

            int[] colorint = new int[4];
            for (int i = 0; i < colorint.Length; i++)
                colorint[i] = Convert.ToInt32(colorstring[i], 16);

            return new Color32((byte) colorint[0], (byte) colorint[1], (byte) colorint[2], (byte) colorint[3]);
        }
    }
}
