/*
 * Two-state button that swaps its icon between two sprites. Every assignment to IsActive raises
 * OnStateChanged with the new state, and a click flips the state. Subclasses use TurnOnActions and
 * TurnOffActions to attach handlers that run for only one of the two states.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField]
        protected Button _button;
        [SerializeField]
        protected Image _icon;
        [SerializeField]
        [Space]
        private Sprite _state0;
        [SerializeField]
        private Sprite _state1;
        [SerializeField]
        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            // The setter fires even when the value is unchanged, so assigning the same state runs
            // the handlers again.
            set
            {
                _isActive = value;

                StateChanged();
            }
        }

        public System.Action<bool> OnStateChanged;
        
        protected void Start()
        {
            _button.onClick.AddListener(() =>
            {
                IsActive = !IsActive;
            });
        }

        /// <summary>
        /// Each call adds another subscription, and nothing here removes them. Register these once.
        /// </summary>
        protected void TurnOnActions(System.Action<bool> action) => OnStateChanged += state => { if (state) action(state); };

        protected void TurnOffActions(System.Action<bool> action) => OnStateChanged += state => { if (!state) action(state); };

        private void StateChanged()
        {
            _icon.sprite = IsActive ? _state1 : _state0;
            
            OnStateChanged?.Invoke(IsActive);
        }
    }
}
