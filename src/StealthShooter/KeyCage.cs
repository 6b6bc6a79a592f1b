/*
 * A key cage may be shown on a level. When hit, it releases a key that drifts away from the hit
 * point for a set time and is then pulled to the player's camera and collected. Init decides
 * visibility. Interact starts the sequence once and notifies subscribers. Update runs both
 * movement phases.
 */
using System;
using Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace StealthShooter
{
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
		private bool _isInteracted;
		private bool _isMoveToPlayer;
	 
		private float _lifetimeMovementDuration;
		private float _currentValueMoveForward;
		private Vector3 _keyDropDiraction;
		private Action<KeyCage> _onKeyOpen;

		public bool Init(bool isGarantChest)
		{
			_animtor = GetComponent<Animator>();
			// A guaranteed chest is always shown; otherwise the loot manager's chance roll
			// decides. The returned flag tells the caller whether the cage is active.
			bool result = isGarantChest || GameManager.Instance.LootKeysManager.RandomChance();
			gameObject.SetActive(result);
			return result;
		}

		public void OnKeyOpen(Action<KeyCage> onKeyOpen)
		{
			_onKeyOpen += onKeyOpen;
		}

		public void Interact(Vector3 hitPosition)
		{
			if (_isInteracted)
			{
				return;
			}

			_isInteracted = true;
			_animtor.SetTrigger("Open");
			_glowFX.Stop();
			// Unit vector from the hit point to the key, so the key moves away from the shot at
			// one unit per second.
			_keyDropDiraction = (_key.position - hitPosition).normalized;
			_onKeyOpen?.Invoke(this);
		}

		private void Update()
		{
			if (!_isInteracted)
			{
				return;
			}

			if (!_isMoveToPlayer)
			{
				_currentValueMoveForward += Time.deltaTime;
				_key.position += _keyDropDiraction * Time.deltaTime;
				if (_currentValueMoveForward >= _durationMoveForward)
				{
					StartMoveKey();
				}
				return;
			}

			_lifetimeMovementDuration += Time.deltaTime;
			Vector3 target = GameManager.Instance.MainCharacter.Camera.transform.position;
			// The lerp factor is elapsed time over duration. It reaches 1 at the end, so the key
			// lands on the camera.
			_key.position = Vector3.Lerp(_key.position, target, _lifetimeMovementDuration / _durationKeyMovement);
			if (_lifetimeMovementDuration >= _durationKeyMovement)
			{
				// Disabling the component stops Update, so the key is added and the sound plays
				// only once.
				enabled = false;
				_key.gameObject.SetActive(false);
				_pickUpFX.Play();
				GameManager.Instance.LootKeysManager.AddKey();
				AudioManager.Instance.PlaySound(SoundGameplay.LootKey);
			}
		}

		public void StartMoveKey()
		{
			_isMoveToPlayer = true;
		}
	}
}
