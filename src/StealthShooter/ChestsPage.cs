/*
 * Runs the chest screen. Each enable resets every child chest, shows a preview of the best reward
 * and scales the chests in one after another. Chests take their rewards from GetReward and report
 * back through OpenedChest, which fades in the no-thanks button after the first opening and the
 * continue button after the last. _rewardState links these steps: a watched ad raises it,
 * no-thanks sets it to 0, and it selects both the preview and what each chest gives. Init must run
 * before the first enable, because OnEnable reads the chest array that Init fills.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Core;
using Core.UI;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace StealthShooter
{
    public class ChestsPage : MonoBehaviour
    {
        [SerializeField] private Transform _content;
        [SerializeField] private float _showElementsDelay;
        [SerializeField] private ChestRewardPanel _bestRewardPanel;
        [SerializeField] private RewardedGiftData[] _rewards;
        [SerializeField] private RewardedGiftData _alternativeBestReward;
        [SerializeField] private LootKeys _lootKeys;
        /// <summary>
        /// Indexed by _rewardState to lengthen the delay before continue appears; states past the
        /// end of the array add nothing.
        /// </summary>
        [SerializeField] private int[] _addKeysByRewardState;

        [SerializeField] private RewardButton _rewardedButton;
        [SerializeField] private Text _rewardedKeysCountText;
        [SerializeField] private Button _noThanksButton;
        [SerializeField] private Button _continueButton;
        private ChestUiElement[] _chestUiElements;

        private UiFader _rewardedFader;
        private UiFader _noThanksFader;
        private UiFader _continueFader;
        private Tween _delayNotThanksTween;
        private List<RewardedGiftData> _tempRewards;
        private RewardedGiftData _bestReward;
        private int _openedChests;
        private bool _isInited;
        /// <summary>
        /// Only the values 0, 1 and 2 have cases in GetReward and GetBestReward; any other value
        /// makes both return null.
        /// </summary>
        private int _rewardState;

        public Action OnContinue;

        public void Init()
        {
            if (_isInited == false)
            {
                _rewardedFader = _rewardedButton.gameObject.AddComponent<UiFader>();
                _noThanksFader = _noThanksButton.gameObject.AddComponent<UiFader>();
                _continueFader = _continueButton.gameObject.AddComponent<UiFader>();

                _chestUiElements = _content.GetComponentsInChildren<ChestUiElement>(true);
                // Each chest reports back to OpenedChest so the page can count openings.
                _chestUiElements.ForEach((element, i) =>
                {
                    element.Init();
                    element.OnOpened = OpenedChest;
                });

                _rewardedButton.OnRewarded.AddListener(() =>
                {
                    // A watched ad moves later chest openings to the next GetReward case.
                    _rewardState++;

                    _delayNotThanksTween.Kill();
                });

                _noThanksButton.onClick.AddListener(() =>
                {
                    _rewardState = 0;

                    _delayNotThanksTween.Kill();
                });

                _continueButton.onClick.AddListener(() =>
                {
                    gameObject.SetActive(false);
                    OnContinue?.Invoke();
                });

                _isInited = true;
            }
        }

        private void OnEnable()
        {
            _openedChests = 0;
            // A fresh copy each time the page opens gives the case-1 preview search an unchanged
            // list.
            _tempRewards = new List<RewardedGiftData>(_rewards);
            for (var i = 0; i < _chestUiElements.Length; i++)
            {
                _chestUiElements[i].ResetChest();
                _chestUiElements[i].Show();
            }

            // OnDisable sets _rewardState back to 0, so after closing and reopening the page, the
            // preview comes from case 0.
            _bestReward = GetBestReward();
            _bestRewardPanel.gameObject.SetActive(true);
            _bestRewardPanel.Set(_bestReward);
            
            DOTween.Sequence()
                .AppendInterval(0.2f)
                .AppendCallback(() =>
                {
                    // After the 0.2 s wait, each chest grows from zero over 0.2 s, with chest i
                    // delayed by 0.1*i s; the third chest (i = 2) starts at 0.4 s.
                    _chestUiElements.ForEach((element, i) =>
                    {
                        element.transform.localScale = Vector3.zero;
                        element.transform.DOScale(Vector3.one, 0.2f).From(Vector3.zero).SetDelay(0.1f * i);
                    });
                });
        }


        private void OnDisable()
        {
            _rewardState = 0;
            _delayNotThanksTween.Kill();
        }

        private void OpenedChest()
        {
            if (_openedChests == 0)
            {
                // The no-thanks fade starts only on the first opening; SetId tags the tween with
                // this object.
                _noThanksFader.PlayFade(0.35f, 1, _showElementsDelay).SetId(gameObject);
            }

            _openedChests++;

            if (_openedChests >= _chestUiElements.Length)
            {
                const float addDelayShowContinue = 1.4f;
                _bestRewardPanel.gameObject.SetActive(false);
                // Example: state 1 with _addKeysByRewardState[1] = 2 gives 1.4 + 2*1.35 = 4.1 s,
                // added to _showElementsDelay; a state past the end of the array gives only 1.4 s.
                var secondsDelay = (_rewardState < _addKeysByRewardState.Length) 
                    ? addDelayShowContinue + (_addKeysByRewardState[_rewardState] * 1.35f)
                    : addDelayShowContinue;
                // Once every chest is open, the state is forced to 2, so any later GetReward call
                // draws a random reward.
                _rewardState = 2;
                _continueFader.PlayFade(0.35f, 1, _showElementsDelay + secondsDelay).SetId(gameObject);
                _rewardedFader.HideHard();
            }
        }

        public RewardedGiftData GetReward()
        {
            // Case 0 gives the preview reward, swapped for _alternativeBestReward when the preview
            // is an XP reward, and adds one key. In cases 1 and 2, Mathf.Min(state + 1, 2) and
            // Mathf.Min(state, 2) both come to 2, so SetRandom receives twice the XP maximum and
            // two keys are added. Case 1 changes the preview data itself; case 2 changes a random
            // entry of _rewards.
            switch (_rewardState)
            {
                case 0:
                {
                    var reward = _bestReward;
                    if (reward.ChestRewardType == RewardedGiftType.Xp)
                    {
                        reward = _alternativeBestReward;
                    }
                    GameManager.Instance.LootKeysManager.AddKey();

                    return reward;
                }

                case 1:
                {
                    var data = _bestReward;
                    data.XpPlayerCount.SetRandom(data.XpPlayerCount.Max * Mathf.Min(_rewardState + 1, 2));
                    for (var i = 0; i < Mathf.Min((_rewardState + 1), 2); i++)
                    {
                        GameManager.Instance.LootKeysManager.AddKey();
                    }

                    return data;
                }

                case 2:
                {
                    var data = _rewards.GetRandom();
                    data.XpPlayerCount.SetRandom(data.XpPlayerCount.Max * Mathf.Min(_rewardState, 2));
                    for (var i = 0; i < Mathf.Min((_rewardState + 1), 2); i++)
                    {
                        GameManager.Instance.LootKeysManager.AddKey();
                    }

                    return data;
                }

                default:
                    return null;
            }
        }

        private RewardedGiftData GetBestReward()
        {
            // Case 0 previews the first XP reward in _rewards, or null if there is none. Case 1
            // previews the first reward that is not XP, falling back to _alternativeBestReward.
            // Case 2 previews a random reward.
            switch (_rewardState)
            {
                case 0:
                {
                    return Array.Find(_rewards, x => x.ChestRewardType == RewardedGiftType.Xp);
                }

                case 1:
                {
                    var reward = _tempRewards.Find(x => x.ChestRewardType != RewardedGiftType.Xp);
                    if (reward == null)
                    {
                        return _alternativeBestReward;
                    }

                    return reward;
                }

                case 2:
                {
                    return _rewards.GetRandom();
                }

                default:
                    return null;
            }
        }
    }
}
