/*
 * Drives a fill image, either setting its amount at once or tweening it from a start amount to
 * full.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace StealthShooter
{
	public class ProgressBar : MonoBehaviour
	{
		[SerializeField] private Image _fill;

		public void SetFill(float value, bool isInst = false)
		{
			_fill.fillAmount = value;
		}

		public void BeginImageAnimation(float fillAmount, float duration)
		{
			_fill.fillAmount = fillAmount;
			// SetUpdate(true) runs the tween on unscaled time, so it keeps going while paused.
			_fill.DOFillAmount(1f, duration).SetUpdate(true);
		}
	}
}
