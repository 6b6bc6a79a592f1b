using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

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

		public void Init(AdRewardType adRewardType, System.Action rewarded, System.Action noThanks)
		{
			// Init adds listeners each time it is called, so calling it twice makes each click run
			// twice.
			_rewardedButton.onClick.AddListener(() =>
			{
				RewardedAdManager.Show(adRewardType, () =>
				{
					rewarded?.Invoke();
				}, () => DisableAll());
				// Disabled right after the show request so a second tap cannot request the ad
				// again before Show re-enables it.
				_rewardedButton.interactable = false;
			});

			_noThanksButton.onClick.AddListener(() =>
			{
				_noThanksButton.interactable = false;
				noThanks?.Invoke();
			});

			_alternativeButton.onClick.AddListener(() =>
			{
				DisableAll();
				AdsService.Main.ShowInter();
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
			_noThanksCanvasGroup.DOKill();
			_noThanksCanvasGroup.RawSetActive(false);
		}

		private void OnEnable()
		{
			DisableAll();

			if (RewardedAdManager.IsRewardedLoaded())
			{
				EnableRewarded();

				// Replaces any other OnRewarded handler; after the reward this block switches to
				// the alternative option.
				RewardedAdManager.OnRewarded = () =>
				{
					_rewaededLoadedParent.SetActive(false);
					_alternativeParent.SetActive(true);
				};
			}
			else if (RewardedAdManager.IsInterReady())
			{
				EnableAlternative();

				// Replaces any earlier OnInterReady handler; Show clears it again.
				RewardedAdManager.OnInterReady = () => EnableAlternative();
			}
			else
			{
				// With no ad available, the ad buttons are hidden and only No Thanks fades in, not
				// clickable until Show.
				_alternativeParent.SetActive(false);
				_noThanksButton.interactable = false;
				_noThanksCanvasGroup.DOFade(1f, 0.5f).From(0f);
				_parentButtons.RawSetActive(false);
			}
		}

		public void Show(bool isImmediate = false)
		{
			transform.localScale = Vector3.one;
			RewardedAdManager.OnInterReady = null;

			_parentButtons.RawSetActive(true);
			_noThanksButton.interactable = true;
			_rewardedButton.interactable = true;
		}
	}
}
