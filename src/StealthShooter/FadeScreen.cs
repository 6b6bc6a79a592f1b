/*
 * Fades a canvas group in or out with a DOTween sequence. The object is activated before a fade-in
 * and deactivated only after a fade-out ends, so it stays visible while fading.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class FadeScreen : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;

        public void Fade(bool isVisible, float fadeTime = 0.2f, Action onComplete = null)
        {
            Sequence sequence = DOTween.Sequence();
            if (isVisible)
            {
                sequence.AppendCallback(() => gameObject.SetActive(isVisible));
            }

            sequence.Append(_canvasGroup.DOFade(isVisible ? 1 : 0, fadeTime));

            if (isVisible == false)
            {
                sequence.AppendCallback(() => gameObject.SetActive(isVisible));
            }

            // Runs on unscaled time, so fades still play while the time scale is zero.
            sequence.SetUpdate(true);
            // onComplete runs last, which for a fade-out is after the object has been deactivated.
            sequence.AppendCallback(()=>onComplete?.Invoke());
        }
    }
}
