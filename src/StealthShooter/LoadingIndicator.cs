/*
 * Cycles a UI text through a list of loading messages without end, with one DOTween sequence step
 * per message, and kills the sequence when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace StealthShooter
{
    public class LoadingIndicator : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private string[] _loadingTexts;
        [SerializeField] private float _delayChangeTexts;
        private Sequence _sequenceLoading;
        // Start is called before the first frame update
        void Start()
        {

            if (_loadingTexts.Length > 0)
            {
                _sequenceLoading = DOTween.Sequence();
                // A loop count of -1 repeats the sequence forever.
                _sequenceLoading.SetLoops(-1);
                for (int i = 0; i < _loadingTexts.Length; i++)
                {
                    // Per-iteration copy, so each callback sets its own message.
                    string text = _loadingTexts[i];
                    _sequenceLoading.AppendCallback(() =>
                    {
                        SetText(text);
                    });
                    // Each message stays for _delayChangeTexts seconds before the next callback
                    // runs.
                    _sequenceLoading.AppendInterval(_delayChangeTexts);
                }
            }

            void SetText(string text)
            {
                _text.text = text;
            }
        }

        private void OnDestroy()
        {
            _sequenceLoading.Kill();
        }
    }

}
