/*
 * Toggle that starts on when master volume is above zero, and sets master volume to 1 or 0 from
 * the toggled state.
 */
using Core;
using UnityEngine;

namespace StealthShooter
{
	public class AudioSettings : ToggleButton
	{
		protected void Start()
		{
			base.Start();

			IsActive = AudioManager.MasterVolume > 0;

			TurnOnActions(state =>
			{
				AudioManager.Instance?.VolumeChanged(SoundType.Master, state ? 1f : 0f);
			});

			TurnOffActions(state =>
			{
				AudioManager.Instance?.VolumeChanged(SoundType.Master, state ? 1f : 0f);
			});
		}
	}
}
