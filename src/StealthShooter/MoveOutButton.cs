/*
 * Toggles a UI element between its starting anchored position and _moveOutOn on each click of
 * _button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
  public class MoveOutButton : MonoBehaviour
  {
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Vector2 _moveOutOn;

    private RectTransform _rectTransform;
    private Vector2 _defaultPosition;
    
    private bool _isOut;

    private void Start() 
    {
      _rectTransform = GetComponent<RectTransform>();
      _defaultPosition = _rectTransform.anchoredPosition;
      _button.onClick.AddListener(() => Move(!_isOut));
    }

    /// <summary>
    /// Asking for the current state returns early. Start must have run, since it caches the
    /// RectTransform and the default position.
    /// </summary>
    public void Move(bool isOut)
    {
      if(_isOut == isOut)
        return;

      _isOut = isOut;
      if(isOut)
      {
        _rectTransform.anchoredPosition = _moveOutOn;
      }
      else
      {
        _rectTransform.anchoredPosition = _defaultPosition;
      }
    }
  }
}
