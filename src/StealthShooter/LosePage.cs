using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
  public class LosePage : MonoBehaviour
  {
    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private RewardedBlock _rewardedBlock;

    /// <summary>
    /// The rewarded block is set up once per component lifetime, while the level text is refreshed on every
    /// enable.
    /// </summary>
    private void Start() 
    {
      _rewardedBlock.Init(AdRewardType.revive, GameManager.Instance.Revive, GameManager.Instance.RestartLevel);
    }

    private void OnEnable() 
    {
      // CurrentLevel is zero-based, so a value of 0 shows "Level 1".
      _levelText.text = "Level " + (GameManager.Instance.CurrentLevelIndex + 1);
      _rewardedBlock.Show();
    }
  }
}
