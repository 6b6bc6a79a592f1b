/*
 * Plain data object for input callbacks, holding a finger id and a 2D screen position.
 */
using UnityEngine;

namespace Core
{
    public class TouchData
    {
        public int FingerID;
        public Vector2 Position;

        public TouchData(int fingerID, Vector2 position)
        {
            FingerID = fingerID;
            Position = position;
        }
    }
}
