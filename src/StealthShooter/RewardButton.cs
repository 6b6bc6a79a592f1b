/*
 * Button that shows a rewarded ad on click when one is loaded, and otherwise requests a load.
 * AdvertisingManager's OnLoading event swaps the icon for a loading indicator. A finished ad
 * raises OnRewarded, then the protected _onClickRewardedAd for subclasses.
 */
using DG.Tweening;

namespace StealthShooter
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class RewardButton : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		private GameObject _loading;
		[SerializeField]
		private GameObject _icon;
		[SerializeField]
		private AdRewardType _adRewardType;
		[SerializeField]
		private float _loadAnimationDelay;
		[SerializeField]
		private float _rotationStep;

		private Sequence _loadingAnimationTween;

		public UnityEvent OnRewarded;
		protected System.Action _onClickRewardedAd;

		protected void OnEnable()
		{
			_loading?.SetActive(false);
			_icon?.SetActive(true);

			// Assignment replaces any handler already on OnRewardedLoaded, so only this button is
			// told when a rewarded ad loads.
			AdvertisingManager.Instance.OnRewardedLoaded = RewardedLoaded;

			AdvertisingManager.Instance.OnLoading += SetActiveLoading;
		}

		protected void OnDisable()
		{
			AdvertisingManager.Instance.OnRewardedLoaded -= RewardedLoaded;

			AdvertisingManager.Instance.OnLoading -= SetActiveLoading;
		}

		protected virtual void RewardedLoaded()
		{
			SetActiveLoading(false);
		}

		protected virtual void SetActiveLoading(bool isActive)
		{
			_loading?.SetActive(isActive);
			_icon?.SetActive(!isActive);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (AdvertisingManager.Instance.IsRewardedLoaded)
				AdvertisingManager.Instance.ShowRewarded(_adRewardType, () =>
				{
					OnRewarded?.Invoke();
					_onClickRewardedAd?.Invoke();
				});
			else
			{
				AdvertisingManager.Instance.LoadRewarded(() =>
				{
					// The callback raises OnLoading(false), restoring the icon on every subscribed
					// button.
					AdvertisingManager.Instance.OnLoading?.Invoke(false);
				});
			}
		}
	}
}
