/*
 * In-level HUD. Whenever it is enabled, it shows the level number and the character's current XP
 * and multiplier without animation; other code updates XP and the multiplier during play through
 * the two public setters. It also exposes the progress bar, restart button and enemy alert bar to
 * other code.
 */
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class GameplayPage :MonoBehaviour
    {
        [SerializeField] private Text _level;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private Text _counter;
        [SerializeField] private Text _xpMultiplier;
        [SerializeField] private Button _restartLevelButton;
        [SerializeField] private ProgressBar _enemyAlertAnimation;

        private Sequence _xpScaleSequence;
        private Sequence _xpMultiplierScaleSequence;

        public ProgressBar ProgressBar => _progressBar;
        public Button RestartLevelButton => _restartLevelButton;
        public ProgressBar EnemyAlertAnimation => _enemyAlertAnimation;
        
        private void OnEnable()
        {
            // The level index is 0-based, so index 0 is shown as "Level 1".
            _level.text = "Level " + (GameManager.Instance.CurrentLevelIndex + 1);
            SetXpForLevel(GameManager.Instance.MainCharacter.XpForLevel, false);
            SetXpMultiplier(GameManager.Instance.MainCharacter.XpMultiplier, false);
        }

        public void SetXpForLevel(int count, bool isAnimated = true)
        {
            if (isAnimated)
            {
                const float duration = 0.5f;

                // Kill(true) completes the running pulse first, applying its pending text and
                // returning the counter to its start scale before the new pulse reads that scale.
                if (_xpScaleSequence != null)
                    _xpScaleSequence.Kill(true);
                
                float startScale = _counter.transform.localScale.x;
                _xpScaleSequence = DOTween.Sequence();
                // The counter grows to 1.2 and returns over 0.5 s each, and the new count appears
                // only after the whole 1 s pulse ends.
                _xpScaleSequence.Append(_counter.transform.DOScale(1.2f, duration));
                _xpScaleSequence.Append(_counter.transform.DOScale(startScale, duration));

                // Unscaled time keeps the pulse running while the game is paused by time scale.
                _xpScaleSequence.SetUpdate(true);
                _xpScaleSequence.AppendCallback(() =>
                {
                    _counter.text = count.ToString();
                });
            }
            else
            {
                _counter.text = count.ToString();
            }
          
            
        }
        
        public void SetXpMultiplier(float count, bool isAnimated = true)
        {
                // The text is always updated, but the label is visible only at 2 or more: 1.5
                // hides it and 2 shows it. SetActive is called only when the visibility has to
                // change.
                _xpMultiplier.text = $"x{count}";
                if (_xpMultiplier.gameObject.activeSelf == false  && count >= 2 ||
                    _xpMultiplier.gameObject.activeSelf && count < 2)
                {
                    _xpMultiplier.gameObject.SetActive(count >= 2);
                }
        }
    }
}
