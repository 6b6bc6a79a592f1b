using Core;
using UnityEngine;

namespace StealthShooter
{
    [System.Serializable]
    public struct WeaponVisualData<T>
    {
        public T KillEffect;
        public GameObject[] WeaponSkins;
        public GameObject WeaponVisual;

        public void SetActive(bool isActive)
        {
            foreach (var skin in WeaponSkins)
                skin.SetActive(isActive);
        }
    }

    public class WeaponSkinSelector : MonoBehaviour
    {
        [SerializeField] private Transform _chargePoint;
        [SerializeField] private WeaponVisualData<KillEffect>[] _skinSelectorData;

        public Transform ChargePoint => _chargePoint;

        /// <summary>
        /// Hides every skin of every effect, then shows one of this effect's at random. The entry is a
        /// copy, so the chosen WeaponVisual lives only in the returned value.
        /// </summary>
        public WeaponVisualData<KillEffect> SelectSkin(KillEffect killEffect)
        {
            var skinData = GetSkinSelectorData(killEffect);

            // An empty skin array gives index 0 and throws when indexed.
            var randomIndex = Random.Range(0, skinData.WeaponSkins.Length);

            foreach (var data in _skinSelectorData)
                data.SetActive(false);
            skinData.SetActive(false);

            var skin = skinData.WeaponSkins[randomIndex];
            skin.SetActive(true);

            skinData.WeaponVisual = skin;

            return skinData;
        }

        public WeaponVisualData<KillEffect> GetSkinSelectorData(KillEffect killEffect)
        {
            // Finds the first entry for the effect. When none matches, the default value comes
            // back and WeaponSkins is null.
            return System.Array.Find(_skinSelectorData, data => data.KillEffect == killEffect);
        }
    }
}
