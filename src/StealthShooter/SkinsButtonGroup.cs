/*
 * Page tabs for the skin selector. Each entry pairs a button with its background image and layout
 * element, and selecting one tab restyles every entry at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class SkinsButtonGroup : MonoBehaviour
    {
        [SerializeField] private SkinButtonGroupData[] _skinButtonGroupDatas;
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _unselectedColor;
        [SerializeField] private float _selectedHeight;
        [SerializeField] private float _unselectedHeight;

        /// <summary>
        /// Returns whether any entry holds the given button. If none does, every tab is drawn
        /// unselected.
        /// </summary>
        public bool SelectButton(Button button)
        {
            bool isFound = false;
            foreach (var data in _skinButtonGroupDatas)
            {
                bool isSelected = data.Button == button;
                data.SetSelected(isSelected, isSelected ? _selectedColor : _unselectedColor, isSelected ? _selectedHeight : _unselectedHeight);
                isFound |= isSelected;
            }

            return isFound;
        }
    }

    [Serializable]
    internal struct SkinButtonGroupData
    {
        public string Name;
        public Button Button;
        public Image Backgroun;
        public LayoutElement LayoutElement;

        public void SetSelected(bool isSelected, Color backgroundColor, float height)
        {
            Backgroun.color = backgroundColor;
            LayoutElement.preferredHeight = height;
            // The current tab is made non-interactable, so it cannot be clicked again.
            Button.interactable = !isSelected;
        }
    }
}
