using UnityEngine;

namespace StealthShooter
{
	public class HapticSettings : ToggleButton
	{
		protected void Start()
		{
			base.Start();

			// Sets the switch from the saved vibration flag before the change handlers are added.
			Settings.EnableToggle(DataStorage.Main.IsVibrationActive, true);

			// Both directions write the incoming state straight to the saved vibration flag.
			TurnOnActions(state =>
			{
				DataStorage.Main.IsVibrationActive = state;
			});

			TurnOffActions(state =>
			{
				DataStorage.Main.IsVibrationActive = state;
			});
		}
	}
}
