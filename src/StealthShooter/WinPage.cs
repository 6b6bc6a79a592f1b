using DG.Tweening;
using Service;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    /// <summary>
    /// Victory screen: counts the level's XP into the total, moves the rank bar across any
    /// rank-ups, pays the money reward once, then saves progress and goes on to the card reward.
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
        private int _tmpXpForLevel;
        private bool _moneyAdded = false;

        public CanvasGroup CanvasGroup => _canvasGroup;

        public RankProgressMenu RankProgressMenu => _rankProgressMenu;

        private void Start()
        {
            _rewardedBlock.onWatch.AddListener(() =>
            {
                AddXp(true);
            });
        }

        private void OnEnable()
        {
            // The level's XP is read once per activation and kept, so the doubled amount in AddXp
            // never changes the stored value.
            _tmpXpForLevel = CoreDataHandler.GetProgressData().tmpXp;
            
            _xpForLevel.text =
                "+ " + CoreDataHandler.GetProgressData().tmpXp;

            Services.CurrentServices.AdsService.SetRewardedBlock(_rewardedBlock);
            
            _rewardedBlock.Init();
        }

        public void AddXp(bool withMultiplier)
        {
            int tmpXp = _tmpXpForLevel;
                    
            if (withMultiplier)
            {
                // Watching the rewarded ad doubles both the XP and the money; with 40 XP the
                // animation adds 80.
                tmpXp *= 2;
            }
            
            int tmpTotalXp = CoreDataHandler.GetProgressData().totalXp;
            
            float timeXpAnimation = 1f;
            
            var currentRankData = Services.CurrentServices.RankService.RankProgressStats.CurrentRankData;

            var nextRankData = Services.CurrentServices.RankService.RankProgressStats.NextRankData;

            bool isNewRank = nextRankData != null;

            // Counts the shown "+XP" down to zero while the total counts up over the same second.
            DOTween.To(() => tmpXp, f =>
            {
                _xpForLevel.text = f.ToString();
            }, 0, timeXpAnimation);

            DOTween.To(() => tmpTotalXp, f =>
            {
                // The threshold is the next rank's requirement while one exists, otherwise the
                // current rank's.
                if (f < (isNewRank ? nextRankData.requireVictories : currentRankData.requireVictories))
                {
                    _rankProgressMenu.UpdateRank(currentRankData, f);

                    // The money is paid on the first tick that stays below the threshold, and
                    // _moneyAdded keeps it from being paid again.
                    if (_moneyAdded == false)
                    {
                        uint moneyForLevel = Services.CurrentServices.LevelService.GetRewardValue();
                        moneyForLevel = withMultiplier == true ? moneyForLevel * 2 : moneyForLevel;

                        CoreDataManager.Instance.Add(CurrencyType.Money, moneyForLevel);
                        _moneyAdded = true;
                    }
                }
                else if (isNewRank)
                {
                    // Fills the bar for the finished rank, then moves on to the next one; a later
                    // crossing in the same tween repeats this.
                    _rankProgressMenu.UpdateRank(currentRankData, nextRankData.requireVictories);

                    currentRankData = nextRankData;

                    nextRankData = Services.CurrentServices.RankService.RankProgressStats.GetNextRank(currentRankData);
                    isNewRank = nextRankData != null;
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
                    _rankProgressMenu.UpdateRank(currentRankData, currentRankData.requireVictories);
                }
            }, tmpXp, timeXpAnimation).OnComplete(() =>
            {
                // Runs once the count finishes; the rank reached is applied before wins and the
                // level counter go up and progress is saved.
                Services.CurrentServices.RankService.RankUp(currentRankData.id);
                
                CoreDataHandler.GetProgressData().wins++;
                
                CoreDataHandler.GetProgressData().lastClosedLevel++;

                // Stores the level's XP without the multiplier.
                CoreDataHandler.GetProgressData().tmpXp = _tmpXpForLevel;

                CoreDataHandler.SaveProgress();

                NextEvent();
            });
        }

        private void NextEvent()
        {
            // Pauses 1 second, plays the multiplier effect, waits 0.3 seconds, then shows the card
            // reward; the match completes only when that closes.
            DOTween.Sequence()
                .AppendInterval(1f)
                .AppendCallback(() =>
                {
                    _multiplierXp.Play();
                })
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    GameManager.CurrentInstance.CardReward.Show(() =>
                    {
                        GameManager.CurrentInstance.CompleteMatch();
                    });
                });
        }
    }
}
