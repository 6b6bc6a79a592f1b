/*
 * Serializable pair of sprites, one for the default look and one for the detected look.
 */
using System;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public struct Emotion<T>
    {
        public Sprite DefaultSprite;
        public Sprite DetectedSprite;
    }
}
