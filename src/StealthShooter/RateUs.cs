/*
 * Daily rate-us window with star buttons. Init runs once on first enable: it caches each star's
 * CanvasGroup and wires the stars, close buttons and rate button. Rating sends the value to
 * analytics, saves it and hides the window after 1.5 seconds; closing saves today's UTC date.
 * Hiding always resets the selection to zero.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
	public class RateUs : MonoBehaviour
	{
		[SerializeField] private CanvasGroup _windowCanvasGroup;
		[SerializeField] private Button[] _closeButtons;
		[SerializeField] private CanvasGroup _backgroundCanvasGroup;
		[SerializeField] private RectTransform _menu;
		[SerializeField] private Button[] _stars;
		[SerializeField] private Button _rateUsButton;

		public bool IsNeedShow
		{
			get
			{
				var show = false;

				// Shown once a day, but never after the player has already given the top star
				// rating.
				if (PrefsContainer.RateUsDateShow != DateTime.UtcNow.ToString("yyyyMMdd")) show = true;

				if (PrefsContainer.Rate == _stars.Length) return false;

				return show;
			}
		}

		private CanvasGroup[] _starCanvasGroups;
		private Vector2 _canvasSize;
		private bool _isInited;
		private int _rate;

		private void OnEnable()
		{
			if (!_isInited) Init();
		}

		public void Init()
		{
			_isInited = true;
			_canvasSize = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);

			_starCanvasGroups = new CanvasGroup[_stars.Length];
			for (var i = 0; i < _starCanvasGroups.Length; i++) _starCanvasGroups[i] = _stars[i].GetComponent<CanvasGroup>();

			for (var i = 0; i < _stars.Length; i++)
			{
				// Copied so each listener keeps its own index instead of sharing the loop
				// variable.
				var rateIndex = i;

				_stars[i].onClick.AddListener(() =>
				{
					_rate = rateIndex + 1;
					// Lights stars 0 through rateIndex; clicking the third star sets _rate to 3
					// and lights three.
					for (var j = 0; j < _starCanvasGroups.Length; j++) _starCanvasGroups[j].Highlightable(j <= rateIndex);
					_rateUsButton.interactable = true;
				});
			}

			// Restores the saved rating; zero leaves every star dim and the rate button disabled.
			SetRate(PrefsContainer.Rate);

			// Any close button records the day of dismissal and hides the window.
			for (var i = 0; i < _closeButtons.Length; i++) _closeButtons[i].onClick.AddListener(() => { SetupOnNextDay(); SetActive(false); });

			_rateUsButton.onClick.AddListener(() =>
			{
				Rate(_rate);
				PrefsContainer.Rate = _rate;
				// Rating does not store the date, so only a top rating stops the next day's
				// showing through IsNeedShow.
				DOVirtual.DelayedCall(1.5f, () => SetActive(false));
			});
		}

		private void SetRate(int rate)
		{
			_rate = rate;

			for (var i = 0; i < _starCanvasGroups.Length; i++) _starCanvasGroups[i].Highlightable(i <= rate - 1);

			_rateUsButton.interactable = rate != 0;
		}

		private void Rate(int rateValue)
		{
			AnalyticsManager.Instance?.RateUs(rateValue);
		}

		public void SetupOnNextDay()
		{
			// Stores today's date, so IsNeedShow stays false until the next day.
			PrefsContainer.RateUsDateShow = DateTime.UtcNow.ToString("yyyyMMdd");
		}

		public void SetActive(bool isActive)
		{
			if (!isActive)
			{
				SetRate(0);
			}

			_windowCanvasGroup.RawSetActive(isActive);
			_backgroundCanvasGroup.RawSetActive(isActive);
		}
	}
}
