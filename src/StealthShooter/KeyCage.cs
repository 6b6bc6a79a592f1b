using Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace StealthShooter
{
	/// <summary>
	/// Cage that reacts to hits through IInteract; Interact receives the hit point.
	/// </summary>
	public class KeyCage : MonoBehaviour, IInteract
	{
		[SerializeField]
		private ParticleSystem _glowFX;
		[SerializeField]
		private ParticleSystem _pickUpFX;
		[SerializeField]
		private Transform _key;
		[SerializeField]
		private float _durationKeyMovement;
		[SerializeField]
		private float _durationMoveForward;
		
		private Animator _animtor;
		/// <summary>
		/// These flags track two stages: the cage was interacted with, and the key is moving toward
		/// the player.
		/// </summary>
		private bool _isInteracted;
		private bool _isMoveToPlayer;
	 
		/// <summary>
		/// Timers for the key flight, measured against the two serialized durations.
		/// </summary>
		private float _lifetimeMovementDuration;
		private float _currentValueMoveForward;
		private Vector3 _keyDropDiraction;


		public bool Init(bool isGarantChest)
		{
			bool result = default;
			return result;
		}

		public void Interact(Vector3 hitPosition)
		{
		}

		private void Update()
		{
		}

		public void StartMoveKey()
		{
		}
	}
}
