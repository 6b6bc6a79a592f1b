/*
 * Canvas UI helpers: place an element over a world point, and show, hide or dim a CanvasGroup
 * without deactivating its GameObject.
 */
using UnityEngine;

namespace Core
{
    public static class UiExtensions
    {
        /// <summary>
        /// Return coordinate world position for element UI by canvas
        /// </summary>
        public static Vector3 GetPositionByCanvas(this Vector3 worldTargetPosition, RectTransform rectTransform)
        {
            // The rect is moved only to read its anchored position; the saved value is restored so
            // the element does not visibly move.
            var initialPosition = rectTransform.anchoredPosition;

            // Projects through the camera tagged MainCamera into screen pixels. The null camera
            // below treats the rectangle as on a screen-space overlay canvas.
            var screenPosition = Camera.main.WorldToScreenPoint(worldTargetPosition);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPosition, null, out var worldPosition);

            rectTransform.position = worldPosition;
            var result = rectTransform.anchoredPosition;

            rectTransform.anchoredPosition = initialPosition;

            return result;
        }

        public static void RawSetActive(this CanvasGroup canvasGroup, bool isActive)
        {
            // Hides visually and stops input and raycasts while the GameObject stays active.
            canvasGroup.alpha = isActive ? 1f : 0f;
            canvasGroup.interactable = isActive;
            canvasGroup.blocksRaycasts = isActive;
        }

        public static void Highlightable(this CanvasGroup canvasGroup, bool isActive)
        {
            // Dims to half alpha and leaves interaction settings unchanged.
            canvasGroup.alpha = isActive ? 1f : 0.5f;
        }
    }
}
