/*
 * Shows an opened gift and picks which panels to display from the kind of reward that
 * GiftData.Approve returns, then hides itself once the reward is taken. Activate stores the
 * approved reward in _approved, and both ClaimReward (claim button) and the rewarded-block success
 * callback registered in Start read it later. Every close path ends in Close, which hides the page
 * and fires OnClaim. OnClaim is then cleared, so listeners added for one activation run only once.
 * Start must run before the rewarded block can report a result, because the callbacks are
 * registered there.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class ClaimGiftPage :MonoBehaviour
    {
        [SerializeField] private Transform _giftVisualParent;
        [SerializeField] private DOTweenAnimation _rotatiorAnimation;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _giftNameText;
        [SerializeField] private CanvasGroup _parentDownGroup;
        [SerializeField] private RewardedBlock _rewardedBlock;
        [SerializeField] private Transform _parentClaimButton;
        [SerializeField] private Button _claimButton;
        [SerializeField] private GameObject _skinWeaponSelector;
        [SerializeField] private GameObject _skinHandSelector;
        [SerializeField] private GiftXpBox _xpBox;
        
        private GiftData _oppeningGiftData;
        /// <summary>
        /// Result of Approve for the current activation; ClaimReward gives it, and the ad success
        /// callback grants XP from it when it is an XpGift.
        /// </summary>
        private ApproveBehaviour _approved;
        
        public Action OnClaim;

        private void Start()
        {
            _claimButton.onClick.AddListener(ClaimReward);
            // The success callback adds XP only when the approved gift is an XpGift, then closes;
            // the second callback just closes without granting anything.
            _rewardedBlock.Init(AdRewardType.xp_gift, () =>
            {
                if (_approved is XpGift xpGift)
                {
                    GameManager.Instance.RankController.AddXP(xpGift.Xp);
                }
                Close();
            }, Close);
        }

        public void Activate(GiftData giftData)
        {
            gameObject.SetActive(true);
            _oppeningGiftData = giftData;
            _rotatiorAnimation.DORestart();

            _giftNameText.text = _oppeningGiftData.NameInUI;

            // The lower group is transparent while the gift visual is active and opaque otherwise;
            // ClaimReward re-enables the visual, so it is normally shown at the start of the next
            // activation.
            _parentDownGroup.alpha = _giftVisualParent.gameObject.activeSelf ? 0 : 1;
            _parentClaimButton.gameObject.SetActive(false);
            _skinWeaponSelector.SetActive(false);
            _skinHandSelector.SetActive(false);

            ApproveBehaviour gift = giftData.Approve();
            _approved = gift;
            // Skin-choice gifts are not given here: the claim button is shown, the gift visual is
            // hidden, and a selector is enabled for KillEffect or Hand only; other reward types
            // leave both selectors off.
            if (gift is SelectSkinGift)
            {
                SelectSkinGift selectSkinGift = gift as SelectSkinGift;
                _rewardedBlock.SetReward(selectSkinGift._rewardType);
                _parentClaimButton.gameObject.SetActive(true);
                _giftVisualParent.gameObject.SetActive(false);

                switch (selectSkinGift._rewardType)
                {
                    case RewardedType.KillEffect:
                        _skinWeaponSelector.gameObject.SetActive(true);
                        break;
                    
                    case RewardedType.Hand:
                        _skinHandSelector.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                // Other gifts are granted at once, with SetReward passed as the callback so the
                // gift itself configures the rewarded block.
                gift.Give(_rewardedBlock.SetReward);

                // XP gifts swap the gift visual for the XP box and open the rewarded block
                // immediately instead of waiting for a claim.
                if (gift is XpGift xpGift)
                {
                    _giftVisualParent.gameObject.SetActive(false);
                    _xpBox.Activate(xpGift);
                    _rewardedBlock.OpenReward();
                }
            }
        }

        private void ClaimReward()
        {
            _giftVisualParent.gameObject.SetActive(true);
            _parentClaimButton.gameObject.SetActive(false);
            
            // No callback is needed here because Activate already set the rewarded block's reward
            // type.
            _approved.Give(null);

            Close();
            _rewardedBlock.OpenReward();
        }

        private void Close()
        {
            gameObject.SetActive(false);
            InvokeClaim();
        }

        /// <summary>
        /// OnClaim is copied and cleared before the invoke, so a handler that subscribes again
        /// during the call keeps its subscription for the next close.
        /// </summary>
        private void InvokeClaim()
        {
            Action onClaim = OnClaim;
            OnClaim = null;
            onClaim?.Invoke();
        }
    }
}
