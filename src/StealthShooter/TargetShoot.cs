/*
 * A screen-space marker that follows a target each LateUpdate after Enable supplies the target,
 * offset and camera. Disable only zeroes the alpha, so tracking goes on. SubscribeToHpChange
 * returns the marker so calls can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class TargetShoot : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        private Camera _camera;
        private RectTransform _rectTransform;
        private Transform _target;
        private Vector3 _offsetPosition;

        public void Enable(Transform target, Vector3 offsetPosition, Camera camera)
        {
            _canvasGroup.alpha = 1;
            _camera = camera;
            _rectTransform = GetComponent<RectTransform>();
            _target = target;
            _offsetPosition = offsetPosition;
        }

        private void LateUpdate()
        {
            // Enable must run before the first LateUpdate; the screen point in pixels is written
            // straight into anchoredPosition.
            var shootPos = _camera.WorldToScreenPoint(_target.position + _offsetPosition);
            _rectTransform.anchoredPosition = shootPos;
        }

        public TargetShoot SubscribeToHpChange(Enemy enemy, Action onDied)
        {
            enemy.OnKilled += (_, __) => onDied();
            return this;
        }

        public void Disable()
        {
            _canvasGroup.alpha = 0;
        }
    }
}
