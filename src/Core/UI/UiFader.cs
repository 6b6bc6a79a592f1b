/*
 * Shows and hides a UI element by fading its CanvasGroup alpha with DOTween. Interactivity,
 * raycast blocking and the GameObject's active state are switched along with it. In SetActive,
 * instant changes apply at once. Animated changes first activate the object and kill any running
 * tween on the group, then apply the final state when the fade completes, and then raise
 * OnComplete. Hide adds a one-shot callback on top of that. AlphaShow and AlphaHide change only
 * alpha. PlayFade also sets interactivity when it finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Core.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UiFader : MonoBehaviour
    {
        /// <summary>
        /// Alpha for the shown state. Hidden is always 0.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _activeFade;
        [SerializeField] private float _fadeDuration;

        public float FadeDuration => _fadeDuration;
        
        private CanvasGroup _canvasGroup;

        public Action<bool> OnComplete;

        public void SetActive(bool isActive, bool isInst = false)
        {
            // Lazy lookup lets SetActive work even if Init was never called.
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            
            float alpha = isActive ? _activeFade : 0;
            
            if (isInst)
            {
                _canvasGroup.alpha = alpha;
                _canvasGroup.interactable = isActive;
                _canvasGroup.blocksRaycasts = isActive;
                
                gameObject.SetActive(isActive);
            }
            else
            {
                // Switched on so the fade can be seen, and switched off only in the completion
                // when hiding.
                gameObject.SetActive(true);
                
                // Killing earlier tweens keeps their completion from applying a stale state after
                // this call. DOKill does not run their OnComplete.
                _canvasGroup.DOKill();
                
                _canvasGroup
                    .DOFade(alpha, _fadeDuration)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        _canvasGroup.interactable = isActive;
                        _canvasGroup.blocksRaycasts = isActive;
                        
                        gameObject.SetActive(isActive);

                        // Raised only for animated changes. Instant ones never invoke OnComplete.
                        OnComplete?.Invoke(isActive);
                    });
            }
        }

        public void Init()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        public void Show() => SetActive(true);

        public void Hide(bool isInst = false, Action onHidden = null)
        {
            SetActive(false, isInst);

            if (onHidden == null)
                return;

            if (isInst)
            {
                onHidden();
                return;
            }

            // Declared null first so the lambda can refer to itself and unsubscribe on its first
            // call. If a Show interrupts the hide, the call comes with true, and the handler
            // removes itself without running onHidden.
            Action<bool> handler = null;
            handler = isActive =>
            {
                OnComplete -= handler;
                if (!isActive)
                    onHidden();
            };
            OnComplete += handler;
        }

        public void HideHard() => Hide(true);

        public void SetCleared() => Hide(true);

        public void AlphaShow(bool isInst = false) => SetAlpha(_activeFade, isInst);

        public void AlphaHide(bool isInst = false) => SetAlpha(0f, isInst);

        /// <summary>
        /// Returns the tween so callers can chain or wait on it. It uses DOTween's default ease,
        /// and when done treats any alpha above 0 as interactive.
        /// </summary>
        public Tween PlayFade(float duration, float alpha, float delay)
        {
            Init();
            gameObject.SetActive(true);
            _canvasGroup.DOKill();

            return _canvasGroup
                .DOFade(alpha, duration)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    _canvasGroup.interactable = alpha > 0;
                    _canvasGroup.blocksRaycasts = alpha > 0;
                });
        }

        private void SetAlpha(float alpha, bool isInst)
        {
            Init();
            // This also kills a pending SetActive fade, whose completion state change then never
            // happens.
            _canvasGroup.DOKill();

            if (isInst)
                _canvasGroup.alpha = alpha;
            else
                _canvasGroup.DOFade(alpha, _fadeDuration).SetEase(Ease.Linear);
        }
    }
}
