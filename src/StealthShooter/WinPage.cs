/*
 * The ad block's two callbacks both lead into AddXp and differ only in the multiplier flag. AddXp
 * runs two parallel one-second DOTween counts: the level XP label counts down to zero, and the
 * total XP counts up to drive the rank bar. Only when the total-XP tween completes are XP, level
 * index and PlayerPrefs committed. NextEvent then schedules the multiplier display and the reward
 * screen, which is handed CompleteMatch as its callback.
 */
using DG.Tweening;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    /// <summary>
    /// Victory screen: counts the level's XP into the total, moves the rank bar across any
    /// rank-ups, then saves progress and goes on to the card reward.
    /// </summary>
    public class WinPage : MonoBehaviour
    {
        [SerializeField]
        private MultiplierXp _multiplierXp;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private RewardedBlock _rewardedBlock;
        [SerializeField]
        private LevelProgression _levelProgression;
        [SerializeField]
        private Text _xpForLevel;
        [SerializeField]
        private RankProgressMenu _rankProgressMenu;
        /// <summary>
        /// Captured on every enable. NextEvent shows this unmultiplied value even after a doubled
        /// reward.
        /// </summary>
        private int _tmpXpForLevel;

        public CanvasGroup CanvasGroup => _canvasGroup;

        public RankProgressMenu RankProgressMenu => _rankProgressMenu;

        private void Start()
        {
            // Registered once in Start rather than in OnEnable, so reopening the page does not
            // register the ad callbacks again.
            _rewardedBlock.Init(AdRewardType.multiply, () => AddXp(true), () => AddXp(false));
        }

        private void OnEnable()
        {
            _tmpXpForLevel = GameManager.Instance.MainCharacter.XpForLevel;
            
            _xpForLevel.text =
                "+ " + _tmpXpForLevel;
        }

        public void AddXp(bool withMultiplier)
        {
            int tmpXp = _tmpXpForLevel;
                    
            if (withMultiplier)
            {
                // Watching the rewarded ad doubles the XP; with 40 XP the
                // animation adds 80.
                tmpXp *= 2;
            }
            
            // This is the saved total before this level. The tween below only drives the display;
            // the real total changes in OnComplete.
            int tmpTotalXp = PrefsContainer.XP;
            
            float timeXpAnimation = 1f;
            
            var currentRankData = GameManager.Instance.RankController.GetCurrentRankData();

            var nextRankData = GameManager.Instance.RankController.GetNextRankData();

            // True when a rank exists above the current one, not when that rank has been reached.
            bool isNewRank = nextRankData != null;

            DOTween.To(() => tmpXp, f =>
            {
                _xpForLevel.text = f.ToString();
            }, 0, timeXpAnimation);

            DOTween.To(() => tmpTotalXp, f =>
            {
                // The threshold is the next rank's ReachAfter while one exists, otherwise the
                // current rank's. For example, with the current rank at 100, the next at 200 and a
                // total of 180 counting up by 40: values below 200 fill the current bar; at 200
                // the rank advances and the next threshold is looked up.
                if (f < (isNewRank ? nextRankData.ReachAfter : currentRankData.ReachAfter))
                {
                    _rankProgressMenu.UpdateRank(currentRankData, f);
                }
                else if (isNewRank)
                {
                    // The old bar is pinned full at the crossing before the display switches to
                    // the new rank.
                    _rankProgressMenu.UpdateRank(currentRankData, nextRankData.ReachAfter);

                    currentRankData = nextRankData;

                    nextRankData = GameManager.Instance.RankController.GetNextRankData(currentRankData);
                    isNewRank = nextRankData != null;
                    // No rank is left above the one just reached, so from now on only the plain
                    // bar is updated.
                    if (nextRankData == null)
                    {
                        _rankProgressMenu.UpdateRank(currentRankData, f);
                    }
                    else
                    {
                        _rankProgressMenu.UpdateRankNextLevel(currentRankData, nextRankData, f);
                    }
                }
                else
                {
                    // At the top rank the bar stays full at ReachAfter however high the total
                    // climbs.
                    _rankProgressMenu.UpdateRank(currentRankData, currentRankData.ReachAfter);
                }
            }, tmpTotalXp + tmpXp, timeXpAnimation).OnComplete(() =>
            {
                // Runs once the count finishes; the XP is added before the level counter goes up
                // and progress is saved.
                GameManager.Instance.RankController.AddXP(tmpXp);
                
                // The level index advances from CurrentLevelIndex, and PlayerPrefs.Save then
                // writes all pending prefs at once.
                GameManager.Instance.LevelManager.SetLevelIndex(GameManager.Instance.CurrentLevelIndex + 1);

                PlayerPrefs.Save();

                NextEvent();
            });
        }

        private void NextEvent()
        {
            // Waits 1 s, shows the multiplier with the base level XP, waits another 0.3 s, then
            // opens the rewards.
            DOTween.Sequence()
                .AppendInterval(1f)
                .AppendCallback(() =>
                {
                    _multiplierXp.Enable(_tmpXpForLevel);
                })
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    GameManager.Instance.ShowRewards(() => GameManager.Instance.CompleteMatch());
                });
        }
    }
}
