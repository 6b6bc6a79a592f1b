/*
 * Creates the playable level and answers which level group the player is in. Init sets up the
 * background car pool and the random car destruction picker, which RandomCarDestructType needs
 * before use. GenerateLevel instantiates a scripted start level or a random loop level, optionally
 * swaps in the debug level, then initialises it and applies its theme lighting. The group queries
 * walk the configured groups in order, subtracting levels already passed.
 */
using Core;
using StealthShooter;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace StealthShooter
{
	public class LevelManager : MonoBehaviour
	{
		[SerializeField] private Light _directionLight;
		[SerializeField] private bool _isUseDebugLevel = false;
		[SerializeField] private LevelBase _debugLevel;
		[SerializeField] private LevelBase[] _startLevels;
		[SerializeField] private LevelBase[] _loopLevels;
		[SerializeField] private LevelGroupsData[] _levelGroupsDatas;
		[SerializeField] private float _arrowEnemyDetectionRadiusForDefaultLevel = 6f;
		[SerializeField] private int _rankEnemiesOnBonusLevel = 0;
		[SerializeField] private float _arrowEnemyDetectionRadiusForLevelWithCar = 20f;
		[SerializeField] private Vector3 _offsetCameraLook = new Vector3(0f, 2.5f, 0f);
		[SerializeField] private float _offsetCameraLookBySide = 4f;
		[SerializeField] private Pool _backgroundCarPool;
		[SerializeField] private LODGroup _lodPrefab;
		private ControlledRandom<int> _randomCarDestructType;

		public DynamicLevelType CurrentLevel { get; private set; }
		public Pool BackgroundCarPool => _backgroundCarPool;
		public LODGroup LodPrefab => _lodPrefab;
		public LevelGroupsData LastGroup => _levelGroupsDatas.Last();
		public CarDestructionType RandomCarDestructType => (CarDestructionType)_randomCarDestructType.GetRandom();

		public Vector3 OffsetCameraLook => _offsetCameraLook;
		public float OffsetCameraLookBySide => _offsetCameraLookBySide;
		public float ArrowEnemyDetectionRadiusForDefaultLevel => _arrowEnemyDetectionRadiusForDefaultLevel;
		public float ArrowEnemyDetectionRadiusForLevelWithCar => _arrowEnemyDetectionRadiusForLevelWithCar;
		public int RankEnemiesOnBonusLevel => _rankEnemiesOnBonusLevel;

		public void Init()
		{
			_backgroundCarPool.Construct(_backgroundCarPool.Prefab, 1);
			_randomCarDestructType = new ControlledRandom<int>();
			// Every CarDestructionType value from Smoke through Explosion inclusive is added,
			// which assumes those values are contiguous in the enum.
			for (int type = (int)CarDestructionType.Smoke; type <= (int)CarDestructionType.Explosion; type++)
			{
				_randomCarDestructType.Add(type);
			}
		}

		public void GenerateLevel()
		{
			var gameManager = GameManager.Instance;
			// An index below the start-level count picks that start level in order; beyond it, a
			// random loop level is chosen each time.
			var level = Instantiate(gameManager.CurrentLevelIndex < _startLevels.Length ? _startLevels[gameManager.CurrentLevelIndex] : _loopLevels.GetRandom() );

			

			// The debug level replaces the instance reference without instantiating it, and the
			// already created level is destroyed.
			if (_isUseDebugLevel == true && _debugLevel != null)
			{
				Destroy(level.gameObject);
				level = _debugLevel;
			}
			level.name = nameof(Level);

			Debug.Log($"Level generated {level.name}");


			
			gameManager.FadeScreen.Fade(false);

			// Init must come before the theme setup below, because Init is what fills
			// LevelThemeData.
			level.Init();
			CurrentLevel = new DynamicLevelType(level);
			level.LevelThemeData.Setup(_directionLight);
		}

		public void SetLevelIndex(int index)
		{
			PrefsContainer.Level = index;
		}

		public void GetCurrentLevelGroups(out LevelGroupsData groupData, out int indexLevelInGroup)
		{
			int levelNum = GameManager.Instance.CurrentLevelIndex;

			foreach (var group in _levelGroupsDatas)
			{
				int index = group.GetLevelIndex(levelNum);
				// When the level number falls past a group, that group's passed-level count is
				// subtracted, so the next group sees a number relative to its own start. For
				// example, 12 with a count of 10 becomes 2.
				if (index >= group.LevelsCount)
				{
					levelNum -= group.GetPassedLevelsCount();
				}
				else
				{
					groupData = group;
					// The reported index is the reduced level number, not the value GetLevelIndex
					// returned.
					indexLevelInGroup = levelNum;
					return;
				}
			}

			// If no group matches, the last group is used, with GetLevelIndex applied to the
			// remaining number.
			groupData = _levelGroupsDatas.Last();
			indexLevelInGroup = groupData.GetLevelIndex(levelNum);
		}

		public void GetNextGroups(out LevelGroupsData groupData, out int indexLevelInGroup)
		{
			int levelNum = GameManager.Instance.CurrentLevelIndex;

			foreach (var group in _levelGroupsDatas)
			{
				int index = group.GetLevelIndex(levelNum);
				if (index >= group.LevelsCount)
				{
					levelNum -= group.GetPassedLevelsCount();
				}
				else
				{
					groupData = group;
					// This is the same walk as GetCurrentLevelGroups, but a match reports the
					// following index; the fallback below adds no offset.
					indexLevelInGroup = levelNum + 1;
					return;
				}
			}

			groupData = _levelGroupsDatas.Last();
			indexLevelInGroup = groupData.GetLevelIndex(levelNum);
		}
	}
}
