/*
 * Runs the start menu. Each time the menu is enabled, it wires its buttons if that has not been
 * done yet and refreshes the level number, daily-reward button, rank bar and level progression
 * from PrefsContainer and GameManager. A tap hides the menu, shows the gameplay page and starts
 * the match, unless another window is open.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class TapToStart : MonoBehaviour
    {
        [SerializeField]
        private SkinSelectorWindow _bowSelectorWindow;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Button _selectionBowButton;
        [SerializeField]
        private Button _dailyRewardButton;
        [SerializeField]
        private MoveOutButton _settingsMoveOut;
        [SerializeField]
        private LevelProgression _levelProgression;
        [SerializeField]
        private RankProgressMenu _rankProgressMenu;
        private bool _isInited;

        public SkinSelectorWindow BowSelectorWindow => _bowSelectorWindow;

        public void Init()
        {
            // OnEnable calls Init every time the menu is shown. Without this guard the listeners
            // would stack up, and a single click would run the handlers several times.
            if (_isInited)
            {
                return;
            }
            
            _isInited = true;
            
            _selectionBowButton.onClick.AddListener(() =>
            {
                _bowSelectorWindow.Init();
                
                _bowSelectorWindow.SetShow(true);
            });
            
            _dailyRewardButton.onClick.AddListener(() => GameManager.Instance.DailyRewardPage.gameObject.SetActive(true));
        }

        private void OnEnable()
        {
            Init();
            
            RefreshPage();
        }

        public void RefreshPage()
        {
            // The stored level is zero-based, so a saved Level of 0 is shown as "1".
            _level.text = (PrefsContainer.Level + 1).ToString();
            // With ShowDailyRewardsOnLevel set to 3, the button appears from stored level 3, which
            // is displayed as level 4.
            _dailyRewardButton.gameObject.SetActive(PrefsContainer.Level >= GameManager.Instance.ShowDailyRewardsOnLevel);
            _rankProgressMenu.UpdateRank(GameManager.Instance.RankController.GetCurrentRankData(), PrefsContainer.XP);
            _levelProgression.SetNewGroup(_levelProgression.ResetProgression());
        }
        
        public void PointerClick ()
        {
            // Taps are ignored while any window is open, so a match cannot start underneath a
            // popup.
            if(GameManager.Instance.IsAnyWindowOpen)
            {
                return;
            }

            // The menu hides itself before the gameplay page appears and StartMatch runs.
            gameObject.SetActive(false);
            
            GameManager.Instance.GameplayPage.gameObject.SetActive(true);
                    
            GameManager.Instance.StartMatch();
        }
        
    }
}
