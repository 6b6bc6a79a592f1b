using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    public class BloodScreen : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        private Sequence _bloodSequence;

        /// <summary>
        /// The whole flash lasts fadeTime*2 + stayOnScreen, 2.4 s with the defaults; calling Show
        /// again kills the previous sequence and starts a new one.
        /// </summary>
        public void Show(float fadeTime = 0.2f, float stayOnScreen = 2f)
        {
            _bloodSequence.Kill();
            _bloodSequence = DOTween.Sequence()
                .Append(_canvasGroup.DOFade(1, fadeTime))
                .AppendInterval(stayOnScreen)
                .Append(_canvasGroup.DOFade(0, fadeTime))
                .OnComplete(Hide);
        }
        

        /// <summary>
        /// Also used as the sequence's completion callback, where Kill on the finishing sequence is
        /// harmless; alpha is forced to 0 either way.
        /// </summary>
        public void Hide()
        {
            _bloodSequence.Kill();
            _canvasGroup.alpha = 0;
        }
    }
}
