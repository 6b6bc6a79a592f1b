/*
 * Toggle that shows the stored haptic preference and writes the new state to PrefsContainer on
 * each switch.
 */
using Core;
using UnityEngine;

namespace StealthShooter
{
	public class HapticSettings : ToggleButton
	{
		protected void Start()
		{
			base.Start();

			IsActive = PrefsContainer.IsUseHaptic;

			TurnOnActions(state =>
			{
				PrefsContainer.IsUseHaptic = state;
			});

			TurnOffActions(state =>
			{
				PrefsContainer.IsUseHaptic = state;
			});
		}
	}
}
