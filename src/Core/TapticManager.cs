/*
 * A singleton that plays a haptic pattern through MMVibrationManager for each TapticType, unless
 * PrefsContainer turns haptics off. Success uses random values within fixed ranges on each call;
 * Error and Warning play nothing.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace Core
{
	public class TapticManager : MonoBehaviour
	{
		public static TapticManager Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void CallTaptic(TapticType tapticType)
		{
			if (!PrefsContainer.IsUseHaptic) return;
			switch (tapticType)
			{
				case TapticType.Impact:
					// A short transient tap at full strength.
					MMVibrationManager.TransientHaptic(1f, 0.06f);
					break;
				case TapticType.Success:
					MMVibrationManager.ContinuousHaptic(
						Random.Range(0.9f, 1f),
						Random.Range(0.15f, 0.35f),
						Random.Range(0.4f, 0.5f),
						HapticTypes.Success);
					break;
				case TapticType.Error:
					break;
				case TapticType.Warning:
					break;
				case TapticType.Selection:
					MMVibrationManager.ContinuousHaptic(1f, 0.01f, 0.06f, HapticTypes.RigidImpact);
					break;
			}
		}
	}
}
