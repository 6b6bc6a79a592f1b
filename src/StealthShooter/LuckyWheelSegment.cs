/*
 * Displays one wheel slot's reward and grants it when claimed. SetRewardData stores the data and
 * picks an icon and label by reward type. Keys and XP load fixed sprites from Resources, while a
 * random skin uses the data's own icon and gift name.
 */
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
  public class LuckyWheelSegment : MonoBehaviour
  {
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _descriptionText;

    public RewardedGiftData RewardedGiftData { get; private set; }

    public void SetRewardData(RewardedGiftData data)
    {
      RewardedGiftData = data;
      
      switch (RewardedGiftData.ChestRewardType)
      {
        case RewardedGiftType.Key:
          _icon.sprite = Resources.Load<Sprite>("LuckyWheels/KeyReward");
          _descriptionText.text = "x" + RewardedGiftData.Xp;
        break;

        case RewardedGiftType.Xp:
          _icon.sprite = Resources.Load<Sprite>("LuckyWheels/CoinsReward");
          _descriptionText.text = "x" + RewardedGiftData.Xp;
        break;

        case RewardedGiftType.RandomSkin:
          _icon.sprite = RewardedGiftData.Icon;
          // The null-conditional leaves the label null when there is no gift.
          _descriptionText.text = RewardedGiftData.Gift?.NameInUI;
        break;
      }
    }

    /// <summary>
    /// SetRewardData must have run first; the claim is tagged with lucky_wheel.
    /// </summary>
    public void ClaimReward()
    {
      RewardedGiftData.ClaimReward(ChangeCondition.lucky_wheel);
    }
  }
}
