/*
 * Shows its controlled object only when the requested theme equals the theme set on this
 * component.
 */
using UnityEngine;

namespace StealthShooter
{
    public class LevelThemeObject : MonoBehaviour
    {
        [SerializeField] private Core.LevelThemeType _levelTheme;
        [SerializeField] private GameObject _controlledObject;

        public Core.LevelThemeType LevelTheme => _levelTheme;

        public void SetTheme(Core.LevelThemeType type)
        {
            _controlledObject.SetActive(_levelTheme == type);
        }

        private void Reset()
        {
            // Unity editor reset picks the first child as the controlled object, when one exists.
            if (transform.childCount > 0)
                _controlledObject = transform.GetChild(0).gameObject;
        }
    }
}
