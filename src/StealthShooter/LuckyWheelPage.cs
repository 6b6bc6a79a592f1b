/*
 * Runs the lucky wheel screen: fills the wheel's segments with rewards, spins it from a tap or a
 * rewarded ad, and grants the reward of the segment it stops on. Init must be called once to cache
 * faders, fill segments and wire buttons; until then, OnEnable returns at once. Each enable
 * re-rolls the rewards and start angle and allows one free tap-to-spin. Later spins come only from
 * the rewarded button, and the no-thanks button deactivates the page.
 */
using System;
using System.Collections.Generic;
using Core.UI;
using DG.Tweening;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
  public class LuckyWheelPage : MonoBehaviour
  {
    [SerializeField]
    private LuckyWheel _luckyWheel;
    [SerializeField]
    private RewardButton _rewardedButton;
    [SerializeField]
    private Button _noThanksButton;
    [Space(10)]
    [SerializeField]
    private Transform _segmentsParent;
    [Space(10)]
    [SerializeField]
    private GameObject _tapToSpinParent;
    [SerializeField]
    private Button _tapToSpinButton;

    [Space(10)]
    [SerializeField]
    private ParticleSystem _spiningParticle;
    [SerializeField]
    private ParticleSystem _stopingParticle;
    [SerializeField]
    private ParticleSystem _rewardedParticle;

    /// <summary>
    /// Number of random draws that place the best reward. Draws can repeat an index, so fewer
    /// segments may end up holding it.
    /// </summary>
    [SerializeField]
    private int _bestRewardsCount;
    [SerializeField]
    private RewardedGiftData[] _rewards;
    [SerializeField]
    private RewardedGiftData _alternativeBestReward;

    private UiFader _rewardedFader;
    private UiFader _noThanksFader;
    private Tween _delayNotThanksTween;

    private LuckyWheelSegment[] _segments;

    private bool _isInited;
    private bool _isFirstSpeen;

    // One generator for every draw: generators made in quick succession can share a time seed.
    private static readonly System.Random _random = new System.Random();

    public void Init()
    {
      _rewardedFader = _rewardedButton.GetComponent<UiFader>();
      _noThanksFader = _noThanksButton.GetComponent<UiFader>();

      _rewardedFader.Init();
      _noThanksFader.Init();

      // Passing true includes inactive children, so hidden segments are filled too.
      _segments = _segmentsParent.GetComponentsInChildren<LuckyWheelSegment>(true);
      for (int i = 0; i < _segments.Length; i++)
      {
        // Segments are first paired with _rewards in order; any segment beyond its length gets a
        // random non-best reward.
        if(i < _rewards.Length)
          _segments[i].SetRewardData(_rewards[i]);
        else
          _segments[i].SetRewardData(GetReward(false));
      }

      _luckyWheel.RandomizeStartRotation();

      _tapToSpinButton.onClick.AddListener(() =>
      {
        // The tap handler spins only once per enable; OnEnable sets the flag again.
        if(!_isFirstSpeen)
          return;
        _isFirstSpeen = false;
        _tapToSpinParent.SetActive(false);
        Spin();
      });
      _rewardedButton.OnRewarded.AddListener(Spin);
      _noThanksButton.onClick.AddListener(() => gameObject.SetActive(false));
      _isInited = true;
    }

    private void Spin()
    {
      // Both buttons hide instantly for the whole spin and reappear only in the completion
      // callback.
      _rewardedFader.Hide(true);
      _noThanksFader.Hide(true);
      _spiningParticle.Play();
      _luckyWheel.Spin(index =>
      {
        int count = _segments.Length;
        // The stopped index is unbounded and can be negative, so it is wrapped twice: -2 with 8
        // segments gives (-2 % 8 + 8) % 8 = 6.
        _segments[((index % count) + count) % count].ClaimReward();
        _stopingParticle.Play();
        _rewardedParticle.Play();
        _noThanksFader.Show();
        _rewardedFader.Show();
      });
    }

    public void OnEnable()
    {
      if(!_isInited)
        return;

      RandomizeWheel();
      // Hiding instantly before Show makes each fade start from hidden.
      _rewardedFader.Hide(true);
      _noThanksFader.Hide(true);

      _noThanksFader.Show();
      _rewardedFader.Show();
      _isFirstSpeen = true;

      _tapToSpinParent.SetActive(true);

      _spiningParticle.Play();
    }

    private void OnDisable()
    {
      if(_delayNotThanksTween != null) _delayNotThanksTween.Kill();
      _delayNotThanksTween = null;
    }

    private void RandomizeWheel()
    {
      _luckyWheel.RandomizeStartRotation();
      // One best reward is drawn per roll and placed in every chosen slot.
      RewardedGiftData bestReward = GetReward(true);

      List<int> bestRewardIndexes = new List<int>();
      for(int i = 0; i < _bestRewardsCount; i ++)
        bestRewardIndexes.Add(UnityEngine.Random.Range(0, _segments.Length));

      _luckyWheel.SetBestRewardIndexes(bestRewardIndexes);

      for (int i = 0; i < _segments.Length; i++)
      {
        if(bestRewardIndexes.Contains(i))
          _segments[i].SetRewardData(bestReward);
        else
          _segments[i].SetRewardData(GetReward(false));
      }
    }

    private RewardedGiftData GetReward(bool isBestReward)
    {
      List<int> availableIndexes = new List<int>();
      for(int i = 0; i < _rewards.Length; i++)
      {
        if(_rewards[i].IsBestReward == isBestReward)
          availableIndexes.Add(i);
      }
      // An empty _rewards array also returns _alternativeBestReward, even when a non-best reward
      // was requested.
      if((isBestReward && availableIndexes.Count == 0) || _rewards.Length == 0)
      {
        return _alternativeBestReward;
      }
      else if(!isBestReward && availableIndexes.Count == 0)
      {
        // With no non-best entries configured, a type is drawn from all RewardedGiftType values
        // and given a random amount. Types without a case here are returned as constructed.
        RewardedGiftType[] rewardTypes = (RewardedGiftType[]) Enum.GetValues(typeof(RewardedGiftType));
        RewardedGiftType randomRewardType = rewardTypes[_random.Next(rewardTypes.Length)];

        RewardedGiftData rewardData = new RewardedGiftData();

        switch(randomRewardType)
        {
          case RewardedGiftType.Key: 
            // The upper bound of Next is exclusive: keys 1 to 2, XP 50 to 200.
            rewardData.SetReward(RewardedGiftType.Key, _random.Next(1, 3)); 
          break;

          case RewardedGiftType.Xp:
            rewardData.SetReward(RewardedGiftType.Xp, _random.Next(50, 201));
          break;
        }
        
        return rewardData;
      }
      else
      {
        // Otherwise one matching entry is picked uniformly.
        return _rewards[availableIndexes[_random.Next(availableIndexes.Count)]];
      }
    }
  }
}
