/*
 * Fills a reward preview from RewardedGiftData. The XP block appears when the minimum XP count is
 * positive, and the icon block appears for any reward type other than Xp. The panel grows to 1.5
 * times its size whenever the icon block is visible.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class ChestRewardPanel : MonoBehaviour
    {
        [SerializeField] private bool _isUseBestRewardParticle;
        [SerializeField] private ParticleSystem _bestRewardParticle;
        
        [SerializeField] private GameObject _xpRewardParent;
        [SerializeField] private Image _xpIcon;
        [SerializeField] private Text _xpCountText;
        
        [SerializeField] private GameObject _skinRewardParent;
        [SerializeField] private Image _skinIcon;
        
        public void Set(RewardedGiftData data)
        {
            _xpRewardParent.SetActive(data.XpPlayerCount.Min > 0);
            _skinRewardParent.SetActive(data.ChestRewardType != RewardedGiftType.Xp);
            if (_xpRewardParent.activeSelf)
            {
                _xpIcon.sprite = data.SpriteXp;
                // Only the minimum of the XP range is shown, not the amount actually granted.
                _xpCountText.text = data.XpPlayerCount.Min.ToString(); 
            }

            if (_skinRewardParent.activeSelf)
            {
                _skinIcon.sprite = data.Icon;
            }
            
            GetComponent<RectTransform>().localScale = _skinRewardParent.activeSelf ? new Vector3(1.5f, 1.5f, 1f) : Vector3.one;
        }
    }
}
