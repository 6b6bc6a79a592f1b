/*
 * Turns left mouse button input into hold and release callbacks, each carrying the pointer
 * position in a TouchData with finger id 0. A press is tracked only if it does not begin over a UI
 * element. While tracked, each frame the button is down raises OnTouchHold, and the frame it comes
 * up raises OnTouchReleased.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.Systems
{
    public class InputController : MonoBehaviour
    {
        private static InputController _instance;

        private bool _isHolding;

        public static InputController Instance
        {
            get
            {
                // If no instance exists, one is created on demand. Awake also sets the static
                // field, so a scene copy takes over when it wakes.
                if (_instance == null)
                    _instance = new GameObject(nameof(InputController)).AddComponent<InputController>();

                return _instance;
            }
        }

        public Vector3 PointerPosition { get; private set; }

        public Action<TouchData> OnTouchHold;
        public Action<TouchData> OnTouchReleased;

        private void Awake()
        {
            _instance = this;
        }

        private void Update()
        {
            PointerPosition = Input.mousePosition;

            // The UI check runs only on the press frame, so a drag that moves onto UI keeps being
            // tracked.
            if (Input.GetMouseButtonDown(0))
                _isHolding = !(EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());

            if (!_isHolding)
                return;

            var touchData = new TouchData(0, PointerPosition);

            if (Input.GetMouseButtonUp(0))
            {
                _isHolding = false;
                OnTouchReleased?.Invoke(touchData);
            }
            else if (Input.GetMouseButton(0))
            {
                OnTouchHold?.Invoke(touchData);
            }
        }
    }
}
