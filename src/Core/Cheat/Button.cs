/*
 * Cheat menu button: Init sets its label and binds its click to the given action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Cheat
{
    public class Button : CheatMenuElement
    {
        [SerializeField] private UnityEngine.UI.Button _button;
        [SerializeField] private Text _text;

        public void Init(string text, Action action)
        {
            _text.text = text;
            
            // Clearing the listeners first makes a repeated Init replace the earlier action
            // instead of adding a second one.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => action.Invoke());
        }
    }
}
