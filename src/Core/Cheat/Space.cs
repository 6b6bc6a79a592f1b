/*
 * Cheat menu spacer whose height is the LayoutElement's preferred height, set through SetSpace.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Cheat
{
    public class Space : CheatMenuElement
    {
        [SerializeField] private LayoutElement _layoutElement;

        public void SetSpace(float value)
        {
            _layoutElement.preferredHeight = value;
        }
    }
}
