/*
 * Shows a row of loot key slots that fills to match PrefsContainer.LootKey and refreshes whenever
 * the loot key manager reports a change. Init must run first: it caches the panel's own fader,
 * initialises each slot and subscribes; before that, OnEnable returns at once. Each later enable
 * refreshes the slots and fades the panel in. Unless _alwaysShow is set, it also schedules a
 * fade-out after _delayToHide seconds.
 */
using Core;
using Core.UI;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
  /// <summary>
  /// Slots in _keys fill in order: the first PrefsContainer.LootKey entries are shown and the rest are
  /// cleared.
  /// </summary>
  [RequireComponent(typeof(Animator))]
  public class LootKeys : MonoBehaviour
  {
    [SerializeField] 
    private UiFader[] _keys;

    [SerializeField]
    private bool _alwaysShow;
    [SerializeField] 
    private float _delayToHide;

    private UiFader _windowFader;
    private bool _isGameplaySeted;
    private Timer _hideTimer;
    private Tween _hideTween;
    private bool _isInited;

    private void OnEnable()
    {
      if(!_isInited)
        return;

      UpdateKeys();
      SetVisible(true);
      // Killing the previous delayed hide stops an earlier timer from hiding a panel that has just
      // been shown again.
      _hideTween.Kill();
      if(!_alwaysShow)
        _hideTween = DOVirtual.DelayedCall(_delayToHide, () => SetVisible(false));
    }

    public void Init()
    {
      _windowFader = GetComponent<UiFader>();
      foreach (var key in _keys)
      {
        key.Init();
      }
      _isInited = true;
      GameManager.Instance.LootKeysManager.OnChangedValue += UpdateKeys;
      UpdateKeys();
    }

    private void SetVisible(bool isVisible, bool isInst = false)
    {
      if(isVisible)
      {
        if(_hideTimer == null)
        _windowFader.gameObject.SetActive(true);
        for (int i = 0; i < _keys.Length; i++)
        {
          _keys[i].AlphaShow(isInst);
        }
        _windowFader.AlphaShow(isInst);
      }
      else
      {
        for (int i = 0; i < _keys.Length; i++)
        {
          // ind copies i because the lambda would otherwise capture the single loop variable and
          // see its final value.
          int ind = i;
          _keys[i].Hide(isInst, () => 
            {
              // Every slot's hide callback runs this check, but only the last slot's passes, so
              // the panel fades out once.
              if(ind + 1 == _keys.Length)
              _windowFader.AlphaHide();
            });
        }
      }
    }

    private void UpdateKeys()
    {
      for (int i = 0; i < _keys.Length; i++)
      {
        if(i < PrefsContainer.LootKey)
        _keys[i].Show();
        else
        _keys[i].SetCleared();
      }
    }
  }
}
