using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
  /// <summary>
  /// Shows one wheel slot's reward and adds it to the player's progress when claimed.
  /// </summary>
  public class LuckyWheelSegment : MonoBehaviour
  {
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _descriptionText;

    public RewardedGiftData RewardedGiftData { get; private set; }

    /// <summary>
    /// A null data argument throws here. Every type shows the value as "x" plus the amount, so 3
    /// coins becomes "x3".
    /// </summary>
    public void SetRewardData(RewardedGiftData data)
    {
      RewardedGiftData = data;
      
      switch (RewardedGiftData.Type)
      {
        case RewardedGiftType.Key:
          // Resources.Load takes paths relative to a Resources folder without an extension, and
          // returns null if nothing matches.
          _icon.sprite = Resources.Load<Sprite>("Assets/StealthShooter/Textures/LuckyWheels/KeyReward");
          _descriptionText.text = "x" + RewardedGiftData.Value;
        break;

        case RewardedGiftType.Money:
          _icon.sprite = Resources.Load<Sprite>("Assets/StealthShooter/Textures/LuckyWheels/CoinsReward");
          _descriptionText.text = "x" + RewardedGiftData.Value;
        break;

        case RewardedGiftType.LightGun:
          _icon.sprite = Resources.Load<Sprite>("Assets/StealthShooter/Textures/LuckyWheels/LightRewardIcon");
          _descriptionText.text = "x" + RewardedGiftData.Value;
        break;

        case RewardedGiftType.MediumGun:
          _icon.sprite = Resources.Load<Sprite>("Assets/StealthShooter/Textures/LuckyWheels/MediumLootIcon");
          _descriptionText.text = "x" + RewardedGiftData.Value;
        break;

        case RewardedGiftType.HardGun:
          _icon.sprite = Resources.Load<Sprite>("Assets/StealthShooter/Textures/LuckyWheels/HardRewardIcon");
          _descriptionText.text = "x" + RewardedGiftData.Value;
        break;
      }
    }

    /// <summary>
    /// Each call adds the value again, so claiming twice credits the player twice. A type with no
    /// case is ignored.
    /// </summary>
    public void ClaimReward()
    {
      switch(RewardedGiftData.Type)
      {
        case RewardedGiftType.Key: PlayerProgress.Keys += RewardedGiftData.Value; break;
        case RewardedGiftType.Money: PlayerProgress.Money += RewardedGiftData.Value; break;

        case RewardedGiftType.LightGun: PlayerProgress.LightLoots += RewardedGiftData.Value; break;
        case RewardedGiftType.MediumGun: PlayerProgress.MediumLoots += RewardedGiftData.Value; break;
        case RewardedGiftType.HardGun: PlayerProgress.HardLoots += RewardedGiftData.Value; break;
      }
    }
  }
}
