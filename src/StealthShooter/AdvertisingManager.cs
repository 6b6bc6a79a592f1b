/*
 * Wraps the MaxSdk ad SDK for rewarded and interstitial ads as a persistent singleton. Start
 * subscribes to the SDK callbacks and requests one ad of each kind. Each hidden ad triggers a
 * request for the next one. Loaded flags gate showing, and interstitials also wait out a cooldown
 * timer. Showing a rewarded ad stores a one-shot callback that the SDK's reward event fires.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
namespace StealthShooter{
public class AdvertisingManager:MonoBehaviour{
[SerializeField]float _timeBetweenInterstitial;
[SerializeField]bool _isRewaededLoadedForEditor;
[SerializeField]float _timerBetweenInterstitial;
/// <summary>
/// The cooldown ticks down in scaled game time. IsCanShowInterstitial treats any value at or below
/// zero as ready.
/// </summary>
void Update(){if(_timerBetweenInterstitial>0)_timerBetweenInterstitial-=Time.deltaTime;}
/// <summary>
/// The stored callback is cleared before it is invoked, so a second reward event for the same show
/// invokes nothing.
/// </summary>
void RewardedAdReceivedRewardEvent(){var received=_onReceivedRewaeded;_onReceivedRewaeded=null;received?.Invoke();}
void RewardedAdReceivedRewardEvent(string adUnitId,MaxSdkBase.Reward reward,MaxSdkBase.AdInfo info,AdRewardType rewardType){AnalyticsManager.Instance?.AnalyticsSendAdOfferId(rewardType);RewardedAdReceivedRewardEvent();}
void Awake(){if(Instance!=null&&Instance!=this){Destroy(gameObject);return;}Instance=this;DontDestroyOnLoad(gameObject);}
void Subscribe(){
MaxSdkCallbacks.Rewarded.OnAdLoadedEvent+=(id,info)=>{IsRewardedLoaded=true;OnRewardedLoaded?.Invoke();OnLoading?.Invoke(false);};
MaxSdkCallbacks.Rewarded.OnAdReceivedRewardEvent+=(id,reward,info)=>RewardedAdReceivedRewardEvent(id,reward,info,_rewardType);
MaxSdkCallbacks.Rewarded.OnAdHiddenEvent+=(id,info)=>MaxSdk.LoadRewardedAd(AlvolixSettings.Instance.RewardedAdUnitID);
MaxSdkCallbacks.Interstitial.OnAdLoadedEvent+=(id,info)=>{IsInterstitialLoaded=true;OnInterReady?.Invoke();};
MaxSdkCallbacks.Interstitial.OnAdHiddenEvent+=(id,info)=>MaxSdk.LoadInterstitial(AlvolixSettings.Instance.InterstitialAdUnitID);
}
void Start(){Subscribe();MaxSdk.LoadRewardedAd(AlvolixSettings.Instance.RewardedAdUnitID);MaxSdk.LoadInterstitial(AlvolixSettings.Instance.InterstitialAdUnitID);}
/// <summary>
/// Clearing the loaded flag here makes further calls return early until the SDK reports a new
/// interstitial loaded after this one is hidden.
/// </summary>
public void TryShowInterstitial(){if(!IsCanShowInterstitial)return;IsInterstitialLoaded=false;_timerBetweenInterstitial=_timeBetweenInterstitial;MaxSdk.ShowInterstitial(AlvolixSettings.Instance.InterstitialAdUnitID);}
public bool IsCanShowInterstitial=>IsInterstitialLoaded&&_timerBetweenInterstitial<=0;
public bool IsInterstitialLoaded{get;private set;}
public bool IsRewardedLoaded{get;private set;}
public static AdvertisingManager Instance{get;private set;}
Action _onReceivedRewaeded;
AdRewardType _rewardType;
public Action OnRewardedLoaded;
public Action<bool> OnLoading;
public Action OnInterReady;
public float NoThanksDelay=>_noThanksDelay;
[SerializeField]float _noThanksDelay;
public void ShowRewarded(AdRewardType adRewardType,Action receivedRewarded,Action onFailed=null){
if(!IsRewardedLoaded){onFailed?.Invoke();return;}
// Until the SDK's loaded event fires again, IsRewardedLoaded stays false, so overlapping calls
// take the onFailed path instead of showing.
_onReceivedRewaeded=receivedRewarded;_rewardType=adRewardType;IsRewardedLoaded=false;
MaxSdk.ShowRewardedAd(AlvolixSettings.Instance.RewardedAdUnitID);
}
/// <summary>
/// onLoaded is added to OnRewardedLoaded and never removed, so it runs on every later rewarded
/// load. OnLoading(true) pairs with the false sent by the loaded callback.
/// </summary>
public void LoadRewarded(Action onLoaded){OnRewardedLoaded+=onLoaded;OnLoading?.Invoke(true);MaxSdk.LoadRewardedAd(AlvolixSettings.Instance.RewardedAdUnitID);}
}
}
