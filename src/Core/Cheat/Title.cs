/*
 * Cheat menu heading that shows a text label set through SetTitle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Cheat
{
    public class Title : CheatMenuElement
    {
        [SerializeField] private Text _title;

        public void SetTitle(string title)
        {
            _title.text = title;
        }
    }
}
