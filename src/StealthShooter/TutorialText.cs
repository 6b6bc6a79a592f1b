/*
 * Shows tutorial texts and sprites while the tutorial controller asks for enemy targets, and fades
 * them out when the tutorial completes. Start sets the first state instantly, while later changes
 * fade over 0.2 seconds through DOTween.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace StealthShooter
{
    public class TutorialText : MonoBehaviour
    {
        [SerializeField] private TextMeshPro[] _texts;
        [SerializeField] private SpriteRenderer[] _sprites;
        private void Start()
        {
            SetActive(GameManager.Instance.TutorialController.IsNeedEnemyTargets, true);
            GameManager.Instance.TutorialController.OnTutorialCompleted += () => SetActive(false);
        }

        private void SetActive(bool active, bool isInst = false)
        {
            // Only alpha changes; the existing color channels are kept.
            float alpha = active ? 1 : 0;
            for (int i = 0; i < _texts.Length; i++)
            {

                if (isInst)
                {
                    _texts[i].color = new Color(_texts[i].color.r, _texts[i].color.g, _texts[i].color.b, alpha);
                }
                else
                {
                    _texts[i].DOFade(alpha, 0.2f);
                }
            }
            for (int i = 0; i < _sprites.Length; i++)
            {
                if (isInst)
                {
                    // Renderer.material gives this renderer its own material instance, so the
                    // change affects only this sprite.
                    _sprites[i].material.color = new Color(_sprites[i].material.color.r, _sprites[i].material.color.g, _sprites[i].material.color.b, alpha);
                }
                else
                {
                    _sprites[i].material.DOFade(alpha, 0.2f);
                }
            }
        }
    }
}
