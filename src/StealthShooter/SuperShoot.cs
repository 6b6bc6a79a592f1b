/*
 * Runs the super-shot charge cycle. StartCharge creates a Timer once and sets it to the part of
 * _timeToCharge still left; the timer's callbacks redraw the fill and counter and switch the icon,
 * particles and fill colour between charging and ready. Pressing the button when the charge is
 * finished arms the super shot, saves a PlayerPrefs flag, raises OnStartSuperShoot and starts a
 * full recharge. ShootSuper disarms the shot and kills all enemies. StartCharge must run before
 * any press or UpdateVisual call, since both read the timer.
 */
using System;
using System.Linq;
using Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class SuperShoot : MonoBehaviour
    {
        [SerializeField] private float _timeToCharge = 0;

        [SerializeField] private Image _fillCharging;
        [SerializeField] private Image _rewardIcon;
        [SerializeField] private TextMeshProUGUI _counter;
        [SerializeField] private ParticleSystem _chargetParticle;
        [SerializeField] private Button _shoot;
        [SerializeField] private GameObject _tutorialFinger;
        private Timer _timerToCharge;
        public Action OnStartSuperShoot;
        public bool IsContainSuperShoot { get; private set; }
        /// <summary>
        /// Fraction charged, from 0 to 1. With a charge time of 10 and 2.5 left, it gives 0.75.
        /// </summary>
        public float PercentCharging => 1f - (_timerToCharge.LeftTime / _timeToCharge);

        private void Start()
        {
            _shoot.onClick.AddListener(() =>
            {
                // Presses are ignored while the timer ticks or any time remains.
                if (_timerToCharge.IsTicking || _timerToCharge.LeftTime > 0)
                    return;

                PlayerPrefs.SetInt(ConstKeys.ActiveSupperShoot, 2);
                PlayerPrefs.Save();
                IsContainSuperShoot = true;
                OnStartSuperShoot?.Invoke();
                // Starts a full-length recharge right after firing.
                _timerToCharge.Time = _timeToCharge;

                UpdateCharging(_timerToCharge.Time);
            });
        }

        private void OnEnable()
        {
            // Re-attaches the redraw callbacks when the object is re-enabled while the timer is
            // not ready.
            if (_timerToCharge != null && !_timerToCharge.IsReady)
                _timerToCharge.SetListeners(UpdateCharging, UpdateVisual);
        }

        public void EnableFinger()
        {
            if (PlayerPrefs.GetInt(ConstKeys.TutorialChestCompleted, 0) == 0)
            {
                _tutorialFinger.SetActive(true);
            }
        }

        public void StartCharge(float percent = 0f)
        {
            // The timer is created on the first call only; later calls just reset its time.
            _timerToCharge ??= new Timer(UpdateCharging, UpdateVisual);
            // The percent is out of 100. A charge time of 20 with percent 25 leaves 15.
            _timerToCharge.Time = _timeToCharge * (1f - percent / 100f);

            UpdateCharging(_timerToCharge.Time);
        }

        private void UpdateCharging(float timeLeft)
        {
            // The fill shows the fraction still remaining, so it starts full and drains to empty.
            _fillCharging.fillAmount = _timerToCharge.LeftTime / _timeToCharge;
            if (_counter.gameObject.activeInHierarchy)
                _counter.text = _timerToCharge.LeftTime.ToString("00");
        }

        public void UpdateVisual()
        {
            if (_timerToCharge.IsTicking)
            {
                if (_tutorialFinger.activeInHierarchy)
                    _tutorialFinger.SetActive(false);

                // Zero-length fades snap the icon: it sits at alpha 0.5 while charging and 1 when
                // ready. The exact comparisons skip the fade when the icon is already in place.
                if (_rewardIcon.color.a == 1)
                    _rewardIcon.DOFade(0.5f, 0f);

                if (_chargetParticle.isPlaying)
                    _chargetParticle.Stop();

                _fillCharging.color = Color.red;
            }
            else
            {
                if (_rewardIcon.color.a == 0.5f)
                    _rewardIcon.DOFade(1, 0f);

                if (!_chargetParticle.isPlaying)
                    _chargetParticle.Play();

                _fillCharging.color = Color.green;
            }
        }

        public void ShootSuper(KillEffect killEffect)
        {
            IsContainSuperShoot = false;
            // Kills relative to the main character's position. The armed flag is cleared first, so
            // KilledEnemy will not fire the shot again.
            GameManager.Instance.LevelManager.CurrentLevel.LevelBase.KillAllEnemies(GameManager.Instance.MainCharacter.transform.position);
        }

        public void Charged() => Popup();

        private void Popup()
        {
            var image = _shoot.image;

            image.DOKill();
            // Resetting the scale to 1 makes the bounce always start from rest.
            image.transform.localScale = Vector3.one;

            var sequence = DOTween.Sequence();

            // Squash, stretch, squash, settle: 0.1 + 0.7 + 0.1 + 0.5 gives 1.4 in total.
            sequence.Append(image.transform.DOScale(new Vector3(1f, 0.9f, 1f), 0.1f)
                                 .SetEase(Ease.InBack));

            sequence.Append(image.transform.DOScale(new Vector3(1.1f, 1.25f, 1f), 0.7f)
                                 .SetEase(Ease.OutBack));

            sequence.Append(image.transform.DOScale(new Vector3(1f, 0.9f, 1f), 0.1f)
                                 .SetEase(Ease.InBack));

            sequence.Append(image.transform.DOScale(Vector3.one, 0.5f)
                                 .SetEase(Ease.OutBack));

            sequence.Play();
        }
    }
}
