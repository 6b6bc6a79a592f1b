/*
 * Builds a level out of a sequence of presets. Init maps each ragdoll to its enemy across every
 * preset, gathers all enemies and starts a nav mesh bake for the active preset. NextPresset tears
 * down the current preset's enemies and key cages, advances to the next preset and re-bakes. The
 * ragdoll map must be filled before RagdollToEnemy is called, and its entries are dropped when
 * their preset is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using DG.Tweening;

namespace StealthShooter
{
	public class Level : LevelBase
	{

		[SerializeField] private NavMeshSurface _navMeshSurface;
		[SerializeField] private LevelPreset[] _levelPresets;
		/// <summary>
		/// Keyed by the first child transform of each RagdollController, not the controller's own
		/// transform; filling, removal and lookup all use GetChild(0).
		/// </summary>
		[SerializeField] private Dictionary<Transform, Enemy> _ragdollToEnemy = new Dictionary<Transform, Enemy>();
		[SerializeField] private Dictionary<Transform, SurveillanceCamera> _rigdbodyToSurveillanceCamera = new Dictionary<Transform, SurveillanceCamera>();
		[SerializeField] private Enemy[] _enemiesOnLevel;
		/// <summary>
		/// Starts at 0 and is clamped by NextPresset so it never passes the last preset.
		/// </summary>
		private int _currentPresetIndex;

		public LevelPreset[] LevelPresets => _levelPresets;
		public LevelPreset CurrentPresset => _levelPresets[_currentPresetIndex];
		public int CurrentPressetIndex => _currentPresetIndex;
		public Enemy[] EnemiesOnLevel => _enemiesOnLevel;

		public override void Init()
		{
			foreach (var preset in _levelPresets)
			{
				// Ragdolls are gathered from active objects only, while enemies include inactive
				// ones. The i-th ragdoll is paired with the i-th enemy, so both must appear in the
				// same hierarchy order and there must be at least as many enemies as ragdolls.
				var ragdoll = preset.EnemiesContainer.GetComponentsInChildren<RagdollController>();
				var presetEnemies = preset.EnemiesContainer.GetComponentsInChildren<Enemy>(true);		

				for(int i = 0; i < ragdoll.Length; i++)
				{
					var enemy = presetEnemies[i];
					// TryAdd keeps the existing entry if the same child transform shows up twice.
					_ragdollToEnemy.TryAdd(ragdoll[i].transform.GetChild(0).transform, enemy);
				}
			}

			_enemiesOnLevel = _levelPresets.SelectMany(p => p.Enemies).ToArray();
			StartCoroutine(GenerateNavMesh());
			base.Init();
		}

		private IEnumerator GenerateNavMesh()
		{
			yield return new WaitForEndOfFrame();
			var buildPoints = CurrentPresset.AdditionalMapElementsForBuild;
			var navMeshData = _navMeshSurface.navMeshData;
			
			_navMeshSurface.BuildNavMesh();

			// A zero-size bounds means the bake found nothing, so the new data is destroyed, the
			// previous mesh is restored and the additional elements are hidden. Otherwise the
			// elements are shown and a second bake includes them.
			if (_navMeshSurface.navMeshData.bounds.size == Vector3.zero)
			{
				Destroy(_navMeshSurface.navMeshData);
				_navMeshSurface.navMeshData = navMeshData;

				foreach (var mapElement in buildPoints)
				{
					mapElement.gameObject.SetActive(false);
				}

				yield break;
			}
			else
			{
				foreach (var mapElement in buildPoints)
				{
					mapElement.gameObject.SetActive(true);
				}
			}

			_navMeshSurface.BuildNavMesh();
		}

		public LevelPreset NextPresset()
		{
			var enemies = CurrentPresset.EnemiesContainer.GetComponentsInChildren<Enemy>();
			var ragdoll = CurrentPresset.EnemiesContainer.GetComponentsInChildren<RagdollController>();

			for (int i = 0; i < enemies.Length; i++)
			{
				Destroy(enemies[i]);
				_ragdollToEnemy.Remove(ragdoll[i].transform.GetChild(0).transform);
			}

			var keyCages = CurrentPresset.KeysContainer.GetComponentsInChildren<KeyCage>();
			foreach (var cage in keyCages)
				Destroy(cage.gameObject);


			// With three presets and index 2, Min(3, 2) keeps the index at 2, so calling this on
			// the last preset re-bakes that same preset.
			_currentPresetIndex = Mathf.Min(_currentPresetIndex + 1, _levelPresets.Length - 1);

			StartCoroutine(GenerateNavMesh());
			return _levelPresets[_currentPresetIndex];
		}

		public Enemy RagdollToEnemy(Transform ragdoll)
		{
			// Looks up by the first child, as Init stores it, so callers pass the ragdoll root; an
			// unmapped ragdoll throws.
			if (_ragdollToEnemy.ContainsKey(ragdoll.transform.GetChild(0).transform) == false)
			{
				throw new Exception($"Ragdoll {ragdoll.name} mast be on dictionary!");
			}
			
			return _ragdollToEnemy[ragdoll.transform.GetChild(0).transform];
		}
		public SurveillanceCamera RigidbodyToSurveillanceCamera(Transform rigidbody)
		{
			// Unlike the ragdoll lookup, this keys on the passed transform itself; a missing entry
			// throws.
			if (_rigdbodyToSurveillanceCamera.ContainsKey(rigidbody) == false)
			{
				throw new Exception($"Ragdoll {rigidbody.name} mast be on dictionary!");
			}

			return _rigdbodyToSurveillanceCamera[rigidbody];
		}

		public override void KillAllEnemies(Vector3 ammoHitPosition)
		{
			CurrentPresset.KillAllEnemies(ammoHitPosition);
		}

		public override void LevelLose()
		{
			base.LevelLose();
		}
	}
}
