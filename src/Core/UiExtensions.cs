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
            var initialPosition = rectTransform.anchoredPosition;

            var screenPosition = Camera.main.WorldToScreenPoint(worldTargetPosition);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPosition, null, out var worldPosition);

            rectTransform.position = worldPosition;
            var result = rectTransform.anchoredPosition;

            rectTransform.anchoredPosition = initialPosition;

            return result;
        }
    }
}
