using UnityEngine;
using UnityEngine.UI;
using Core.UI;
using TP;

namespace StealthShooter
{
  public class LosePage : MonoBehaviour
  {
    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private RewardedBlock _rewardedBlock;

    /// <summary>
    /// The ad price is read once per component lifetime, while the level text is refreshed on every
    /// enable.
    /// </summary>
    private void Start() 
    {
      GameSettings settings = ResourceLoader.LoadAsset<GameSettings>("GameSettings");
      _rewardedBlock.SetData(settings.LoseAdPrice);
    }

    private void OnEnable() 
    {
      // CurrentLevel is zero-based, so a value of 0 shows "Level 1".
      _levelText.text = "Level " + (PlayerProgress.CurrentLevel + 1);
    }
  }
}
