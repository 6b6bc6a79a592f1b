/*
 * Shows a whole-number time and switches the text to a warning color at or below a threshold,
 * restoring its original color above it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
    public class UiTimer : MonoBehaviour
    {
        [SerializeField]
        private int _lowTimeValue = 6;
        [SerializeField]
        private Color _lowTimeColor = Color.red;
        [SerializeField]
        private Text _timeText;
        private Color? _startColor;
        private int _lastTime;

        public void SetTime(int time)
        {
            // The text's color is captured on the first call so it can be restored after the
            // warning. With the default threshold of 6, a time of 6 shows in red and 7 in the
            // original color.
            if (!_startColor.HasValue)
            {
                _startColor = _timeText.color;
            }
            
            _timeText.gameObject.SetActive(true);
            
            _timeText.color = time <= _lowTimeValue ? _lowTimeColor : _startColor.Value;

            _timeText.text = time.ToString();
        }
    }
}
