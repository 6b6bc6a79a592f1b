using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.Scripting;
using Sirenix.OdinInspector;
using System.Linq;
using Services.Audio;
using UnityEngine.UI;
using Core.Twigs;
using Core.Debugging;
using Client.Missions;
using State;
using Core.CharacterLogic;
using Core.Inputs;
using Core.Localization;
using Core.Weapons;
using Core.Weapons.Ammo;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Client;
using Service.Interfaces;
using State.Controllers;
using State.Services.PlayerStats;
using DG.Tweening;
using Core.CharacterLogic.Enemies;
using Core.CharacterLogic.Hitable;
using Core.Dialogs;
using Core.Cinemachine;
using Core.Shooting;

namespace StealthShooter
{
	public class Level : LevelBase
	{

		[SerializeField] private LevelInfo _levelInfo;
		[SerializeField] private NavMeshSurface _navMeshSurface;
		[SerializeField] private LevelPreset[] _levelPresets;
		[SerializeField] private Dictionary<Transform, Enemy> _ragdollToEnemy = new Dictionary<Transform, Enemy>();
		[SerializeField] private Dictionary<Transform, SurveillanceCamera> _rigdbodyToSurveillanceCamera = new Dictionary<Transform, SurveillanceCamera>();
		[SerializeField] private Enemy[] _enemiesOnLevel;
		[SerializeField] private FinishCar _finishCar;
		private int _currentPresetIndex;

		public LevelPreset[] LevelPresets => _levelPresets;
		public LevelPreset CurrentPresset => _levelPresets[_currentPresetIndex];
		public int CurrentPressetIndex => _currentPresetIndex;
		public Enemy[] EnemiesOnLevel => _enemiesOnLevel;
		public FinishCar FinishCar => _finishCar;

		private void OnDrawGizmos()
		{
			if (_levelInfo == null)
				return;

			foreach (var preset in _levelPresets)
			{
				var followCamera = preset.FollowCamera.transform;
				Gizmos.matrix = Matrix4x4.TRS(followCamera.position, followCamera.rotation, Vector3.one);
				Gizmos.DrawFrustum(
					Vector3.zero,
					preset.FollowCamera.lens.FieldOfView,
					9f, 0f, 160f / 90f);
				Gizmos.matrix = Matrix4x4.identity;
				
				_levelInfo.CalculateData(this);
#if UNITY_EDITOR
				UnityEditor.Handles.Label(preset.transform.position, preset.name, "labelStyle");
#endif
			}
#if UNITY_EDITOR
			UnityEditor.Handles.Label(_startLevelPoint.position, "Start position") ;
#endif
			_levelInfo?.CalculateData(this);
		}

		public override void Init()
		{
			foreach (var preset in _levelPresets)
			{
				var ragdoll = preset.EnemiesContainer.GetComponentsInChildren<RagdollController>();
				_enemiesOnLevel = preset.EnemiesContainer.GetComponentsInChildren<Enemy>(true);		

				for(int i = 0; i < ragdoll.Length; i++)
				{
					var enemy = _enemiesOnLevel[i];
					_ragdollToEnemy.TryAdd(ragdoll[i].transform.GetChild(0).transform, enemy);
				}
			}

			foreach(var enemy in _enemiesOnLevel)
			{
				enemy.IsAlert = false;
				enemy.ResetProperties();
			}
			StartCoroutine(GenerateNavMesh());
			base.Init();
			_finishCar.Init(LevelType.Default);
		}

		private IEnumerator GenerateNavMesh()
		{
			yield return new WaitForEndOfFrame();
			var buildPoints = CurrentPresset.AdditionalMapElementsForBuild;
			var navMeshData = _navMeshSurface.navMeshData;
			Destroy(_navMeshSurface.navMeshData);
			
			_navMeshSurface.BuildNavMesh();

			if (_navMeshSurface.navMeshData.bounds.size == Vector3.zero)
			{
				_navMeshSurface.navMeshData = navMeshData;

				foreach (var EnemyInformer in buildPoints)
				{
					EnemyInformer.gameObject.SetActive(false);
				}

				yield break;
			}
			else
			{
				foreach (var EnemyInformer in buildPoints)
				{
					EnemyInformer.gameObject.SetActive(true);
				}
			}

			_navMeshSurface.BuildNavMesh();
		}

		public LevelPreset NextPresset()
		{
			Destroy(CurrentPresset.PlayerCharacter);
			var enemies = CurrentPresset.EnemiesContainer.GetComponentsInChildren<Enemy>();
			var ragdoll = CurrentPresset.EnemiesContainer.GetComponentsInChildren<RagdollController>();

			for (int i = 0; i < enemies.Length; i++)
			{
				Destroy(enemies[i]);
				_ragdollToEnemy.Remove(ragdoll[i].transform.GetChild(0).transform);
			}

			var rigidbodies = CurrentPresset.KeysContainer.GetComponentsInChildren<KeyCage>();
			foreach (var cage in rigidbodies)
				Destroy(cage.gameObject);


			_currentPresetIndex = Mathf.Min(_currentPresetIndex + 1, _levelPresets.Length - 1);

			_levelInfo.CalculateData(this);

			_navMeshSurface.navMeshData = CurrentPresset.NavMeshData;
			StartCoroutine(GenerateNavMesh());
			return _levelPresets[_currentPresetIndex];
		}

		public Enemy RagdollToEnemy(Transform ragdoll)
		{
			if (_ragdollToEnemy.ContainsKey(ragdoll.transform.GetChild(0).transform) == false)
			{
				throw new Exception($"Ragdoll {ragdoll.name} mast be on dictionary!");
			}
			
			return _ragdollToEnemy[ragdoll.transform.GetChild(0).transform];
		}
		public SurveillanceCamera RigidbodyToSurveillanceCamera(Transform rigidbody)
		{
			if (_rigdbodyToSurveillanceCamera.ContainsKey(rigidbody) == false)
			{
				throw new Exception($"Ragdoll {rigidbody.name} mast be on dictionary!");
			}

			return _rigdbodyToSurveillanceCamera[rigidbody];
		}

		public override void KillAllEnemies(Vector3 ammoHitPosition)
		{
			foreach (var ragdoll in CurrentPresset.EnemiesContainer.GetComponentsInChildren<RagdollController>())
			{
				var enemy = _ragdollToEnemy[ragdoll.transform.GetChild(0).transform];
				enemy.Animator.enabled = false;
				ragdoll.Fire(GameManager.Instance.AllData.Settings.MainSettings.DeathBullet.ForceValue, GameManager.Instance.AllData.Settings.MainSettings.DeathBullet.ForceMode, ammoHitPosition, 
					GameManager.Instance.AllData.Settings.MainSettings.DeathBullet.Radios);
				enemy.PointTwigs[0].transform.parent.gameObject.SetActive(false);
				ragdoll.transform.GetChild(0).transform.gameObject.SetActive(true);
				ragdoll.GetComponent<AlertHandler>().DisableAllObject();
				enemy.IsDead = true;
			}
		}

		public override void LevelLose()
		{
			base.LevelLose();
		}

		public void Revive(int pressetIndex)
		{
			if(GameManager.Instance.PlayerIsLive == false)
			{
				_rigdbodyToSurveillanceCamera.Clear();
				_ragdollToEnemy.Clear();
				_currentPresetIndex = pressetIndex;
				var playerCharacter = Instantiate(_levelPresets[_currentPresetIndex].PlayerContainer.GetComponentInChildren<PlayerCharacter>());
				
				playerCharacter.transform.position = _startLevelPoint.position;
				playerCharacter.transform.rotation = _startLevelPoint.rotation;
				var cameraBody = playerCharacter.CharacterCamera.GetComponent<CameraMover>().TurnCamera;


				var rb = playerCharacter.GetComponentInChildren<Rigidbody>();
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;

				foreach(var ragdoll in playerCharacter.GetComponentInChildren<RagdollController>().BonesAndRigidbodies)
				{
					var backupVelocity = ragdoll.velocity;
					backupVelocity = Vector3.zero;
					ragdoll.velocity = backupVelocity;
					ragdoll.useGravity = false;
				}

				playerCharacter.transform.SetParent(_levelPresets[_currentPresetIndex].PlayerContainer, true);

				playerCharacter.ActionController.SwitchCurrentSkin(GameManager.Instance.CurrentSkin);
				playerCharacter.InteractionField.Initiate(true);

				playerCharacter.CharacterCamera.MainCamera = GameManager.Instance.MainCamera;
				playerCharacter.CharacterCamera.Init(cameraBody);
				playerCharacter.CharacterCamera.IsInteracting = false;
				playerCharacter.ChangeLevelCamera(playerCharacter.CharacterCamera.LookCameraPresset);


				for (int i = 0; i < _levelPresets.Length; i++)
				{
					foreach (var ai in _levelPresets[i].EnemiesContainer.GetComponentsInChildren<AI>())
					{
						if (ai.IsAlarm == true)
						{
							ai.IsAlarm = false;
							ai.PointTwigs.FindTwig("Alarm")?.gameObject.SetActive(false);
						}
					}
				}

				_levelInfo.CalculateData(this);

				_levelPresets[_currentPresetIndex].PlayerContainer.transform.SetParent(null);
				_levelPresets[_currentPresetIndex].EnemiesContainer.transform.SetParent(null);
				GameManager.Instance.PlayerIsLive = true;
				_navMeshSurface.navMeshData = _levelPresets[_currentPresetIndex].NavMeshData;
				StartCoroutine(GenerateNavMesh());
				PlayerResources.WatchAdToReviveCount--;
				GameManager.Instance.View.YandexPromoPanel.SetActive(true);
				GameManager.Instance.View.TutorialGameObject.SetActive(false);
				GameManager.Instance.View.HintButton.interactable = true;
			}
		}
	}
}
