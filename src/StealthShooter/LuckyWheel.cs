/*
 * Spins a 2D wheel with physics and reports the segment it stops on. Spin unfreezes the body and
 * stores the callback. FixedUpdate then applies torque shaped by _rotateAnimationCurve for
 * _rotateDuration seconds. After that it brakes or keeps pushing, depending on how far the segment
 * index has moved from the start, and freezes the wheel once it has nearly stopped. While idle, a
 * small torque follows the side the pointer leans to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StealthShooter
{
  public class LuckyWheel : MonoBehaviour
  {
    [SerializeField]
    private Rigidbody2D _wheelRigidbody;
    [SerializeField]
    private HingeJoint _pointerJoint;

    [SerializeField]
    private int _segments;
    [SerializeField]
    private int _additionalSpeenSegments;

    [SerializeField]
    private float _rotateDuration;
    [SerializeField]
    private AnimationCurve _rotateAnimationCurve;

    [SerializeField]
    [Range(0, 100)]
    private float _chanceBestReward;

    private bool _isSpinning;
    private float _speenEvaluate;
    private float _speenValue;
    private int _startSpeenIndex;

    private int _speenCount;

    private List<int> _bestRewardIndexes;
    private System.Action<int> _onCompleteSpeen;

    /// <summary>
    /// Rigidbody2D.rotation is not wrapped to 360, so this index can exceed _segments or go
    /// negative. Negative rotation maps to positive indexes: with 8 segments, -90 degrees gives
    /// round(-0.25 * -8) = 2.
    /// </summary>
    private int _stopedSegmentIndex => Mathf.RoundToInt((_wheelRigidbody.rotation / 360) * (-_segments));  

    public void RandomizeStartRotation()
    {
      // Integer Random.Range excludes its upper bound, so the step count runs from 0 to _segments.
      // With 8 segments the result is a multiple of 45 from 0 to 360.
      float rotation = (360f / _segments) * Random.Range(0, _segments + 1);
      _wheelRigidbody.MoveRotation(rotation);
    }

    public void SetBestRewardIndexes(List<int> indexes)
    {
      _bestRewardIndexes = indexes;
    }

    public void Spin(System.Action<int> onComplete)
    {
      _onCompleteSpeen = onComplete;
      // Clears the FreezeAll left by the previous spin so that torque can turn the wheel again.
      _wheelRigidbody.constraints = RigidbodyConstraints2D.None;
      _speenEvaluate = 0;
      _startSpeenIndex = _stopedSegmentIndex;
      _isSpinning = true;
    }

    private void FixedUpdate() 
    {
      if(_isSpinning)
      {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so progress reaches 1 after
        // _rotateDuration seconds.
        _speenEvaluate += Time.deltaTime / _rotateDuration;
        // The curve value is scaled by 360 and used directly as the torque magnitude.
        _speenValue = _rotateAnimationCurve.Evaluate(_speenEvaluate) * 360;

        if(_speenEvaluate < 1)
        {
          _wheelRigidbody.AddTorque(-_speenValue, ForceMode2D.Force);
        }
        else
        {
          int centerSegmentIndex = _stopedSegmentIndex;
          // The window runs _additionalSpeenSegments either side of the start index. Each bound is
          // shifted by a full _segments when the current index has passed the start in that
          // direction.
          int minSegmentIndex = _startSpeenIndex >= centerSegmentIndex ? 
            _startSpeenIndex - _additionalSpeenSegments : _startSpeenIndex - _additionalSpeenSegments + _segments;
          
          int maxSegmentIndex = _startSpeenIndex <= centerSegmentIndex ? 
            _startSpeenIndex + _additionalSpeenSegments : _startSpeenIndex + _additionalSpeenSegments - _segments;

          // Outside that window a fixed push against the (negative) spin brakes the wheel.
          if(!(centerSegmentIndex >= minSegmentIndex && centerSegmentIndex <= maxSegmentIndex) && centerSegmentIndex != _startSpeenIndex)
          {
            _wheelRigidbody.AddTorque(1500, ForceMode2D.Force);
          }
          else
          {
            _wheelRigidbody.AddTorque(-_speenValue, ForceMode2D.Force);
          }

          // Once it turns slower than 2 degrees per second in the spin's direction the wheel is
          // frozen and the callback receives the final segment.
          if(_wheelRigidbody.angularVelocity >= -2)
          {
            _wheelRigidbody.angularVelocity = 0;
            _wheelRigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
            _isSpinning = false;
            _onCompleteSpeen(_stopedSegmentIndex);
          }
        }
      }
      else
      {
        // Compares the pointer's up axis with the direction from wheel to pointer to pick the sign
        // of a steady 100 torque. Once a spin has frozen the wheel, this torque does not turn it.
        Vector3 toCenterVector = (_pointerJoint.transform.position - transform.position).normalized;

        if(_pointerJoint.transform.up.x < toCenterVector.x)
          _wheelRigidbody.AddTorque(100, ForceMode2D.Force);
        else
          _wheelRigidbody.AddTorque(-100, ForceMode2D.Force);
      }
    }
  }
}
