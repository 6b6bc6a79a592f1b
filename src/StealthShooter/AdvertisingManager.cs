using System;
using UnityEngine;
using Random = UnityEngine.Random;
namespace StealthShooter{
public class AdvertisingManager:MonoBehaviour{
[SerializeField]float _timeBetweenInterstitial;
[SerializeField]bool _isRewaededLoadedForEditor;
/// <summary>
/// Runtime countdown, kept separate from the configured gap in _timeBetweenInterstitial.
/// </summary>
[SerializeField]float _timerBetweenInterstitial;
void Update(){}
void RewardedAdReceivedRewardEvent(){}
/// <summary>
/// Overload that also carries the MAX reward and ad info, plus which offer was rewarded.
/// </summary>
void RewardedAdReceivedRewardEvent(string str,MaxSdkBase.Reward reward,MaxSdkBase.AdInfo info,AdRewardType rewardType){}
void Awake(){}
void Subscribe(){}
void Start(){}
public void TryShowInterstitial(){}
public bool IsCanShowInterstitial{get;}
public bool IsInterstitialLoaded{get;private set;}
public bool IsRewardedLoaded{get;private set;}
public static AdvertisingManager Instance{get;private set;}
/// <summary>
/// Holds the caller's callback from ShowRewarded until the reward arrives.
/// </summary>
Action _onReceivedRewaeded;
public Action OnRewardedLoaded;
public float NoThanksDelay{get;}
/// <summary>
/// Exposed through NoThanksDelay so screens can delay their decline button.
/// </summary>
[SerializeField]float _noThanksDelay;
public void ShowRewarded(AdRewardType adRewardType,Action receivedRewarded){}
}
}
