using UnityEngine;

namespace StealthShooter
{
	public class AudioSettings : ToggleButton
	{
		protected void Start()
		{
			base.Start();

			// Sets the switch from the saved sound flag before the change handlers are added.
			Settings.EnableToggle(DataStorage.Main.IsSoundsActive, true);

			// Both directions write the incoming state straight to the saved sound flag.
			TurnOnActions(state =>
			{
				DataStorage.Main.IsSoundsActive = state;
			});

			TurnOffActions(state =>
			{
				DataStorage.Main.IsSoundsActive = state;
			});
		}
	}
}
