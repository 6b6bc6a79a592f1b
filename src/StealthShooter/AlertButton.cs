/*
 * Marks an alert point that exposes a movement and a look transform, and lights an alert lamp with
 * particles on its first StartAlert.
 */
using Core;
using UnityEngine;

namespace StealthShooter
{
	public class AlertButton : MonoBehaviour
	{
		[SerializeField]
		private Transform _movementTarget;
		[SerializeField]
		private Transform _lookTarget;

		[SerializeField]
		private Transform _alertLight;
		[SerializeField]
		private ParticleSystem _alertParticle;

		private bool _isAlert;

		public Transform MovementTarget => _movementTarget;

		public Transform LookTarget => _lookTarget;

		public void StartAlert()
		{
			// Later calls return early, so the effects start only once.
			if (_isAlert) return;
			_isAlert = true;
			_alertLight.gameObject.SetActive(true);
			_alertParticle.Play();
		}
	}
}
