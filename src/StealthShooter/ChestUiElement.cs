/*
 * Drives one openable chest. Init wires the button to ask ChestsPage for a reward and open the
 * chest once. Open claims the reward, fills the reward panel, plays the animation, particle and
 * sound, then raises OnOpened. ResetChest and Show re-arm the chest for reuse.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class ChestUiElement : MonoBehaviour
    {
        [SerializeField] private Button _openButton;
        [SerializeField] private ParticleSystem _openParticle;
        [SerializeField] private Transform _centerPlayOpenParticle;
        [SerializeField] private ChestRewardPanel _chestRewardPanel;
        [SerializeField] private Animator _animator;
        public Action OnOpened;

        private bool _isOpened;

        public void Init()
        {
            _openButton.onClick.AddListener(() =>
            {
                // The flag stops a second reward request, and the keys it grants, once this chest
                // is open, until ResetChest clears it.
                if (_isOpened) return;
                Open(GameManager.Instance.ChestsPage.GetReward());
            });
        }

        public void Show()
        {
            _openButton.interactable = true;
            _animator.Play("Idle");
            
        }


        private void Open(RewardedGiftData data)
        {
            _openButton.interactable = false;
            _isOpened = true;
            data.ClaimReward(ChangeCondition.chest);

            // The particle plays under the centre anchor and returns under this object when the
            // 1.6 s sequence ends; OnOpened fires at 0.8 s.
            DOTween.Sequence()
                .AppendCallback(() => _openParticle.transform.SetParent(_centerPlayOpenParticle, false))
                .AppendCallback(() => _chestRewardPanel.Set(data))
                .AppendCallback(() => _animator.Play("OpenBox"))
                .AppendCallback(() => _openParticle.Play(true))
                .AppendCallback(() => AudioManager.Instance.PlaySound(SoundGameplay.Chest))
                .AppendInterval(0.8f)
                .AppendCallback(() => OnOpened?.Invoke())
                .AppendInterval(0.8f)
                .OnComplete(() =>
                {
                    _openParticle.transform.SetParent(transform, false);
                });
        }

        public void ResetChest()
        {
            _isOpened = false;
        }
    }
}
