/*
 * Runs the level flow for GameManager. Init wires managers and pages and shows the start screen,
 * plus the daily reward or rate prompt. In preset levels, the character moves to each preset, the
 * preset starts once the character stops, and the next preset follows when all its enemies are
 * dead. After a win, rewards run through a gift page, then chests if loot keys are full, then a
 * lucky wheel whose closing Update detects before calling the done action.
 */
using System;
using System.Collections;
using System.Linq;
using Core;
using UnityEngine;

namespace StealthShooter
{
	public partial class GameManager
	{
		/// <summary>
		/// Kills reported through OnEnemyKilled, used for the progress bar.
		/// </summary>
		private int _deadEnemies;
		/// <summary>
		/// Ensures that only the first LoseLevel call while playing takes effect.
		/// </summary>
		private bool _isLevelLost;
		/// <summary>
		/// Done action waiting for the lucky wheel page to close; Update polls for it.
		/// </summary>
		private Action _onLuckyWheelClosed;

		public int CurrentLevelIndex => PrefsContainer.Level;
		public bool IsCheatMenuOpen { get; set; }
		public bool IsAnyWindowOpen => IsCheatMenuOpen || _dailyRewardPage.gameObject.activeSelf || _tapToStartPage.BowSelectorWindow.gameObject.activeSelf;
		/// <summary>
		/// The win, preset-complete and lose handlers ignore calls made outside these states.
		/// </summary>
		public bool IsPlaying => _gameState == GameState.Gameplay || _gameState == GameState.MoveToNextPreset || _gameState == GameState.Escape || _gameState == GameState.Chase;

		private void Init()
		{
			_levelManager.Init();
			_mainCharacter.Init();

			_lootKeysManager.Init();
			_lootKeys.Init();
			_dailyRewardPage.Init();
			_chestsPage.Init();
			_luckyWheelPage.Init();

			// Presets are wired only after generation; levels without presets get just the win
			// handler.
			_levelManager.GenerateLevel();
			LevelBase levelBase = _levelManager.CurrentLevel.LevelBase;
			levelBase.OnLevelWin += OnLevelWin;
			if (levelBase is Level level)
			{
				foreach (LevelPreset preset in level.LevelPresets)
				{
					preset.Init(_levelManager.OffsetCameraLook, _levelManager.OffsetCameraLookBySide, _lootKeysManager.RandomChance());
					preset.OnPresetCompleted += OnPresetCompleted;
				}
			}

			_xpDropper.gameObject.SetActive(!_tutorialController.IsNeedEnemyTargets);
			_gameplayPage.RestartLevelButton.onClick.AddListener(RestartLevel);

			_gameplayPage.gameObject.SetActive(false);
			_winPage.gameObject.SetActive(false);
			_losePage.gameObject.SetActive(false);
			_claimGiftPage.gameObject.SetActive(false);
			_chestsPage.gameObject.SetActive(false);
			_luckyWheelPage.gameObject.SetActive(false);
			_dailyRewardPage.gameObject.SetActive(false);
			_tapToStartPage.gameObject.SetActive(true);
			SetGameState(GameState.TapToPlay);

			// At most one prompt shows, and the daily reward takes priority over the rate prompt.
			if (CurrentLevelIndex >= _showDailyRewardsOnLevel && _dailyRewardManager.IsCanClaim)
			{
				_dailyRewardPage.gameObject.SetActive(true);
			}
			else if (CurrentLevelIndex >= _showRateAfterLevel && _rateUs.IsNeedShow)
			{
				_rateUs.SetupOnNextDay();
				_rateUs.SetActive(true);
			}

			AnalyticsManager.Instance?.AnalyticsSendGameStart();
		}

		private void Update()
		{
			// StartPreset switches the state to Gameplay, so a preset starts only once per
			// arrival.
			if (_gameState == GameState.MoveToNextPreset && !_mainCharacter.IsMovement && _levelManager.CurrentLevel.LevelBase is Level level)
			{
				StartPreset(level.CurrentPresset);
			}

			if (_onLuckyWheelClosed != null && !_luckyWheelPage.gameObject.activeSelf)
			{
				// The action is cleared before it runs, so an action that registers a new one
				// isn't wiped afterward.
				Action onClosed = _onLuckyWheelClosed;
				_onLuckyWheelClosed = null;
				onClosed();
			}
		}

		public void StartMatch()
		{
			// Only a match waiting at the start screen can begin, so repeated taps are ignored.
			if (_gameState != GameState.TapToPlay)
			{
				return;
			}

			Time.timeScale = 1f;
			LevelBase levelBase = _levelManager.CurrentLevel.LevelBase;
			levelBase.LevelStart();
			// Analytics receives a 1-based level number, so saved level 0 is reported as 1.
			AnalyticsManager.Instance?.AnalyticsSendLevelStart(CurrentLevelIndex + 1, PrefsContainer.SelectedBowIndex.ToString(), PrefsContainer.SelectedHandIndex.ToString(), levelBase.LevelType);
			_superShootButton.StartCharge();

			if (levelBase is Level level)
			{
				MoveToPreset(level.CurrentPresset);
			}
			else
			{
				SetGameState(GameState.Gameplay);
			}
		}

		private void MoveToPreset(LevelPreset preset)
		{
			SetGameState(GameState.MoveToNextPreset);
			preset.EnterToPresset();
			// With a path of one point or fewer the character doesn't move, and Update starts the
			// preset if the character is standing still.
			if (preset.PathToPresset.Length > 1)
			{
				_mainCharacter.MoveToNextPreset(preset.PathToPresset);
			}
		}

		private void StartPreset(LevelPreset preset)
		{
			preset.EnableAiOnPreset();
			foreach (Enemy enemy in preset.Enemies)
			{
				enemy.OnKilled += OnEnemyKilled;
			}

			if (_tutorialController.IsNeedEnemyTargets)
			{
				_tutorialController.EnableEnemiesTargets(preset.Enemies.ToList(), () => { });
			}

			// Only active cages count. The loot key tutorial runs on the first preset that has
			// one, and is then saved as done.
			var keyCages = preset.ActiveKeyCages.Where(keyCage => keyCage.gameObject.activeSelf).ToList();
			if (!PrefsContainer.IsTutorialLootKey && keyCages.Count > 0)
			{
				PrefsContainer.IsTutorialLootKey = true;
				_tutorialController.EnableLootKeysTargets(keyCages);
			}

			SetGameState(GameState.Gameplay);
		}

		private void OnEnemyKilled(bool isKilledByPlayer, Enemy enemy)
		{
			// The handler unsubscribes first, so a repeated kill report from the same enemy does
			// nothing.
			enemy.OnKilled -= OnEnemyKilled;
			if (!(_levelManager.CurrentLevel.LevelBase is Level level))
			{
				return;
			}

			_deadEnemies++;
			// The float cast avoids integer division; 3 kills out of 12 enemies gives 0.25.
			_gameplayPage.ProgressBar.SetFill((float)_deadEnemies / level.EnemiesOnLevel.Length);

			LevelPreset preset = level.CurrentPresset;
			if (preset.Enemies.Any(presetEnemy => presetEnemy.IsLive))
			{
				return;
			}

			// On the last preset, the camera zooms on the final kill, and the preset completes
			// when the zoom ends.
			if (level.CurrentPressetIndex == level.LevelPresets.Length - 1)
			{
				_mainCharacter.ZoomOnPosition(enemy.transform.position, onComlete: preset.CompletedPresset);
			}
			else
			{
				preset.CompletedPresset();
			}
		}

		private void OnPresetCompleted()
		{
			// A completion that arrives after a win or loss can't start another preset.
			if (!IsPlaying || !(_levelManager.CurrentLevel.LevelBase is Level level))
			{
				return;
			}

			_targetsManager.DisableAllTargets();
			if (level.CurrentPressetIndex == level.LevelPresets.Length - 1)
			{
				// This reaches OnLevelWin through the event subscribed in Init.
				level.LevelWin();
			}
			else
			{
				MoveToPreset(level.NextPresset());
			}
		}

		private void OnLevelWin()
		{
			if (!IsPlaying)
			{
				return;
			}

			Time.timeScale = 1f;
			SetGameState(GameState.Win);
			AudioManager.Instance?.PlaySound(SoundGameplay.Win);
			AnalyticsManager.Instance?.AnalyticsSendLevelComplete(CurrentLevelIndex + 1, PrefsContainer.SelectedBowIndex.ToString(), PrefsContainer.SelectedHandIndex.ToString(), _levelManager.CurrentLevel.LevelType);
			// XP equals the number of Money objects present in the scene.
			_mainCharacter.CollectXp(FindObjectsOfType<Money>().Length);
			_xpDropper.ReturnAll();
			_gameplayPage.gameObject.SetActive(false);
			_winPage.gameObject.SetActive(true);
		}

		public void ShowRewards(Action onDone)
		{
			_winPage.gameObject.SetActive(false);
			_claimGiftPage.OnClaim = () => ShowChests(onDone);
			// A random XP gift is offered when GetRandomLockedSkin returns null.
			_claimGiftPage.Activate(_giftController.GetRandomLockedSkin() ?? _giftController._xpGiftDatas.GetRandom());
		}

		private void ShowChests(Action onDone)
		{
			// Without a full set of loot keys, the chests and wheel are skipped and onDone runs at
			// once.
			if (!_lootKeysManager.IsFull)
			{
				onDone();
				return;
			}

			SetGameState(GameState.Chests);
			// Continuing calls RemoveKey and swaps the chests page for the wheel, leaving onDone
			// for Update to call once the wheel closes.
			_chestsPage.OnContinue = () =>
			{
				_lootKeysManager.RemoveKey(PrefsContainer.LootKey);
				_chestsPage.gameObject.SetActive(false);
				_onLuckyWheelClosed = onDone;
				_luckyWheelPage.gameObject.SetActive(true);
			};
			_chestsPage.gameObject.SetActive(true);
		}

		public void CompleteMatch()
		{
			NextLevel(false);
		}

		public void LoseLevel()
		{
			if (!IsPlaying || _isLevelLost)
			{
				return;
			}

			_isLevelLost = true;
			SetGameState(GameState.Lose);
			AudioManager.Instance?.PlaySound(SoundGameplay.Lose);
			_levelManager.CurrentLevel.LevelBase.LevelLose();
			_bloodScreen.Show();
			_gameplayPage.gameObject.SetActive(false);
			_losePage.gameObject.SetActive(true);
		}

		private IEnumerator WaitLoadScene(int unloadIndex, int loadIndex)
		{
			// The scene is loaded by build index after a 0.2 s wait in unscaled time, replacing
			// the open scenes.
			Time.timeScale = 1f;
			_fadeScreen.Fade(true);
			yield return new WaitForSecondsRealtime(0.2f);
			UnityEngine.SceneManagement.SceneManager.LoadScene(loadIndex);
		}
	}
}
