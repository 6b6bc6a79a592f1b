/*
 * Transform helpers that return the transform for chaining: set or shift one world axis, move
 * along the transform's own axes, keep the position within a distance band of a point, and reset
 * local values.
 */
using UnityEngine;

namespace Core
{
    public static class TransformExtensions
    {
        #region Set Positions

        public static Transform SetPosition(this Transform transform, float value, int indexAxis)
        {
            // Vector3 is a struct, so the position is copied, edited and written back. Index 0–2
            // selects x, y or z; any other index throws.
            var position = transform.position;
            position[indexAxis] = value;
            transform.position = position;

            return transform;
        }

        /// <summary>
        /// The Axis value is cast to the vector index.
        /// </summary>
        public static Transform SetPositionX(this Transform transform, float value) => SetPosition(transform, value, (int) Axis.X);
        public static Transform SetPositionY(this Transform transform, float value) => SetPosition(transform, value, (int) Axis.Y);
        public static Transform SetPositionZ(this Transform transform, float value) => SetPosition(transform, value, (int) Axis.Z);

        #endregion

        #region Move

        /// Move with space world
        public static Transform Move(this Transform transform, float delta, int indexAxis)
        {
            var move = transform.position;

            move[indexAxis] += delta;

            transform.position = move;

            return transform;
        }

        //Move with space world
        public static Transform MoveX(this Transform transform, float delta) => Move(transform, delta, (int) Axis.X);
        public static Transform MoveY(this Transform transform, float delta) => Move(transform, delta, (int) Axis.Y);
        public static Transform MoveZ(this Transform transform, float delta) => Move(transform, delta, (int) Axis.Z);

        #endregion

        #region MoveDirection

        //Move with directioin transform//
        public static Transform MoveDirectionX(this Transform transform, float delta)
        {
            var moveX = transform.right;
            // Zeroing y keeps movement horizontal even when the transform is tilted. Normalizing
            // restores full length, so delta is the distance moved.
            moveX.y = 0;
            moveX = Vector3.Normalize(moveX);
            moveX *= delta;

            transform.position += moveX;

            return transform;
        }

        //Move with directioin transform//
        public static Transform MoveDirectionY(this Transform transform, float delta)
        {
            var moveY = transform.up;
            // Not flattened, so this follows the tilted up axis.
            moveY = Vector3.Normalize(moveY);
            moveY *= delta;

            transform.position += moveY;

            return transform;
        }

        //Move with directioin transform//
        public static Transform MoveDirectionZ(this Transform transform, float delta)
        {
            var movez = transform.forward;
            // If the transform faces straight up or down, the flattened vector is near zero;
            // Normalize then returns zero and nothing moves.
            movez.y = 0;
            movez = Vector3.Normalize(movez);
            movez *= delta;

            transform.position += movez;

            return transform;
        }

        #endregion

        #region Clamp

        public static Transform ClampUnitSphere(this Transform transform, Vector3 center, float minRadius, float maxRadius)
        {
            // Keeps the direction and clamps the distance: center (0,0,0), position (10,0,0) and
            // max 5 give (5,0,0). A position exactly at center has zero direction and stays there.
            transform.position = center + (transform.position - center).normalized * Mathf.Clamp(Vector3.Distance(center, transform.position), minRadius, maxRadius);
            return transform;
        }

        public static Transform ClampUnitSphere(this Transform transform, Vector3 center, float maxRadius)
        {
            return transform.ClampUnitSphere(center, 0, maxRadius);
        }

        #endregion

        public static Vector3 ForwardPosition(this Transform transform) => transform.position + transform.forward;

        public static Transform Reset(this Transform transform)
        {
            // Local values only, so the world pose still follows the parent.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            return transform;
        }
    }
}
