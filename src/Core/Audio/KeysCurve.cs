/*
 * Builds AnimationCurves from keyframes. The two-key overload starts from the first key's
 * tangents, lets the caller change them through a chainable Tangents object, and then gives both
 * keys the same tangents.
 */
using System;
using UnityEngine;

namespace Core.Audio
{
    public static class KeysCurve
    {
        public class Tangents
        {
            public float InTangent;
            public float OutTangent;

            public Tangents SetInTangent(float value)
            {
                InTangent = value;
                return this;
            }

            public Tangents SetOutTangent(float value)
            {
                OutTangent = value;
                return this;
            }
        }

        public static AnimationCurve Curve(params Keyframe[] keys) => new AnimationCurve(keys);

        public static AnimationCurve Curve(Keyframe first, Keyframe second, Action<Tangents> setup)
        {
            var tangents = new Tangents { InTangent = first.inTangent, OutTangent = first.outTangent };
            setup?.Invoke(tangents);

            // Setting both tangents to 0 makes the curve leave the first key and reach the second
            // key flat.
            first.inTangent = second.inTangent = tangents.InTangent;
            first.outTangent = second.outTangent = tangents.OutTangent;

            return new AnimationCurve(first, second);
        }
    }
}
