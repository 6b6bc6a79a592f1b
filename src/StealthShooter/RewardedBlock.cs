/*
 * Rewarded-ad offer with a no-thanks option. On enable it shows the rewarded group when a rewarded
 * ad is loaded. It shows the interstitial alternative when only an interstitial is loaded.
 * Otherwise it hides the buttons and disables no thanks. Init wires the buttons to the caller's
 * callbacks, and Show makes the buttons visible and clickable again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace StealthShooter
{
	public class RewardedBlock : MonoBehaviour
	{
		[SerializeField] private CanvasGroup _parentButtons;
		[SerializeField] private GameObject _rewaededLoadedParent;
		[SerializeField] private GameObject _alternativeParent;
		[SerializeField] private Button _rewardedButton;
		[SerializeField] private Button _noThanksButton;
		[SerializeField] private CanvasGroup _noThanksCanvasGroup;
		[SerializeField] private Button _alternativeButton;

		public UnityEvent onWatch = new UnityEvent();

		public void Init(AdRewardType adRewardType = AdRewardType.multiply, System.Action rewarded = null, System.Action noThanks = null)
		{
			_rewardedButton.onClick.AddListener(() =>
			{
				// A finished ad disables no thanks and runs the caller's callback before onWatch;
				// the second callback given to ShowRewarded hides both groups through DisableAll.
				AdvertisingManager.Instance.ShowRewarded(adRewardType, () =>
				{
					_noThanksButton.interactable = false;
					rewarded?.Invoke();
					onWatch.Invoke();
				}, () => DisableAll());
				// Disabled right after the request, so repeated clicks don't call ShowRewarded
				// again until Show re-enables it.
				_rewardedButton.interactable = false;
			});

			_noThanksButton.onClick.AddListener(() =>
			{
				_noThanksButton.interactable = false;
				_rewardedButton.interactable = false;
				noThanks?.Invoke();
			});

			_alternativeButton.onClick.AddListener(() =>
			{
				DisableAll();
				AdvertisingManager.Instance.TryShowInterstitial();
			});

			_noThanksButton.interactable = true;
		}

		public void EnableRewarded()
		{
			_rewaededLoadedParent.SetActive(true);
			_alternativeParent.SetActive(false);
			_noThanksCanvasGroup.DOFade(1f, 0.5f).From(0f);
		}

		public void EnableAlternative()
		{
			_rewaededLoadedParent.SetActive(false);
			_alternativeParent.SetActive(true);
		}

		public void DisableAll()
		{
			_rewaededLoadedParent.SetActive(false);
			_alternativeParent.SetActive(false);
			// Kills a running fade first, otherwise it would keep raising alpha after it is set to
			// zero.
			_noThanksCanvasGroup.DOKill();
			_noThanksCanvasGroup.alpha = 0;
		}

		private void OnEnable()
		{
			DisableAll();

			if (AdvertisingManager.Instance.IsRewardedLoaded)
			{
				EnableRewarded();

				// Assignment replaces any earlier OnRewardedLoaded handler; OnDisable removes this
				// one with -=.
				AdvertisingManager.Instance.OnRewardedLoaded = EnableAlternative;
			}
			else if (AdvertisingManager.Instance.IsInterstitialLoaded)
			{
				EnableAlternative();

				AdvertisingManager.Instance.OnInterReady = EnableAlternative;
			}
			else
			{
				_alternativeParent.SetActive(false);
				_noThanksButton.interactable = false;
				_noThanksCanvasGroup.DOFade(1f, 0.5f).From(0f);
				_parentButtons.alpha = 0;
			}
		}

		private void OnDisable()
		{
			AdvertisingManager.Instance.OnRewardedLoaded -= EnableAlternative;
			AdvertisingManager.Instance.OnInterReady -= EnableAlternative;
		}

		public void SetReward(RewardedType rewardedType)
		{
			gameObject.SetActive(true);
		}

		public void OpenReward() => Show();

		public void Show(bool isImmediate = false)
		{
			transform.localScale = Vector3.one;
			// Clears the interstitial-ready handler, so EnableAlternative no longer switches
			// groups after Show.
			AdvertisingManager.Instance.OnInterReady = null;

			_parentButtons.alpha = 1;
			_noThanksButton.interactable = true;
			_rewardedButton.interactable = true;
		}
	}
}
