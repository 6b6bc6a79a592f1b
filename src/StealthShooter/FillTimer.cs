/*
 * Fills a UI Image up to full with a DOTween tween and calls the completion action when the fill
 * gets there. An instant start jumps to full and calls the action at once. Stopping kills the
 * tween and empties the fill.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class FillTimer : MonoBehaviour
    {
        [SerializeField] private Image _fill;
        [SerializeField] private float _fillDuration;

        private Action _onComplete;
        private Tween _fillTween;

        public void Init(Action onComplete)
        {
            _onComplete = onComplete;
            _fill.fillAmount = 0f;
        }

        public void StartFill(bool isInst)
        {
            if (isInst)
            {
                _fillTween?.Kill();
                _fill.fillAmount = 1f;
                _onComplete?.Invoke();
                return;
            }

            // A fill that is still running is left alone, so repeated starts don't restart it.
            if (_fillTween != null && _fillTween.IsActive()) return;
            // A fill that completed before (an alarm since revived) starts over.
            if (_fill.fillAmount >= 1f) _fill.fillAmount = 0f;

            // The duration scales with the remaining fill: with a 4 s duration and the fill at
            // 0.25, the tween takes 3 s.
            _fillTween = _fill.DOFillAmount(1f, _fillDuration * (1f - _fill.fillAmount))
                .OnComplete(() => _onComplete?.Invoke());
        }

        public void StopFill()
        {
            _fillTween?.Kill();
            _fillTween = null;
            _fill.fillAmount = 0f;
        }
    }
}
