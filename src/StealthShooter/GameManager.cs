/*
 * Central scene controller that holds references to the level, character, controller and UI
 * objects, exposes them through a static Instance, and keeps the current GameState, broadcasting
 * each change through OnGameStateChanged. Restarting and advancing both reload scene 0, advancing
 * only after the level index is bumped. Revive restores time scale and the lose state, then picks
 * a revive path by level kind, each path freezing enemies and ending in a new gameplay state.
 */
using DG.Tweening;
using UnityEngine;
using System;
using Core;
using UnityEngine.Events;

namespace StealthShooter
{
	public partial class GameManager : MonoBehaviour
	{
		[SerializeField] private LevelManager _levelManager;
		[SerializeField] private MainCharacter _mainCharacter;
		[SerializeField] private TutorialController _tutorialController;
		[SerializeField] private Dropper _xpDropper;
		[SerializeField] private GiftController _giftController;
		[SerializeField] private RankController _rankController;
		[SerializeField] private DailyRewardManager _dailyRewardManager;
		[SerializeField] private LootKeysManager _lootKeysManager;
		[SerializeField] private LevelThemesManager _levelThemesManager;
		[SerializeField] private TargetsManager _targetsManager;
		[SerializeField] private SuperShoot _superShootButton;
		[SerializeField] private WinPage _winPage;
		[SerializeField] private ClaimGiftPage _claimGiftPage;
		[SerializeField] private LosePage _losePage;
		[SerializeField] private TapToStart _tapToStartPage;
		[SerializeField] private GameplayPage _gameplayPage;
		[SerializeField] private FadeScreen _fadeScreen;
		[SerializeField] private BloodScreen _bloodScreen;
		[SerializeField] private UiTimer _bonusLevelTimer;
		[SerializeField] private RateUs _rateUs;
		[SerializeField] private DailyRewardPage _dailyRewardPage;
		[SerializeField] private LootKeys _lootKeys;
		[SerializeField] private ChestsPage _chestsPage;
		[SerializeField] private LuckyWheelPage _luckyWheelPage;
		[SerializeField] private int _showRateAfterLevel;
		[SerializeField] private int _showDailyRewardsOnLevel = 10;
		[SerializeField] private TestEnemies _testEnemies;
		[SerializeField] private bool _isKillCarWithAmmoEffect;

		/// <summary>
		/// Serialized so the state shows in the Inspector, but it is overwritten by SetGameState in
		/// Awake.
		/// </summary>
		[SerializeField] private GameState _gameState;

		/// <summary>
		/// Assigned in Awake, so other objects reading it in their own Awake may see null depending
		/// on execution order.
		/// </summary>
		public static GameManager Instance { get; private set; }
		public static bool IsIndependetUpdate => true;

		public GameState GameState
		{
			get => _gameState;
			set => _gameState = value;
		}

		public LevelManager LevelManager => _levelManager;
		public MainCharacter MainCharacter => _mainCharacter;
		public GameplayPage GameplayPage => _gameplayPage;
		public ClaimGiftPage ClaimGiftPage => _claimGiftPage;
		public TapToStart TapToStart => _tapToStartPage;
		public WinPage WinPage => _winPage;
		public TutorialController TutorialController => _tutorialController;
		public Dropper XpDropper => _xpDropper;
		public GiftController GiftController => _giftController;
		public LootKeysManager LootKeysManager => _lootKeysManager;
		public RankController RankController => _rankController;
		public TargetsManager TargetsManager => _targetsManager;
		public FadeScreen FadeScreen => _fadeScreen;
		public BloodScreen BloodScreen => _bloodScreen;
		public UiTimer BonusLevelTimer => _bonusLevelTimer;
		public RateUs RateUs => _rateUs;
		public DailyRewardManager DailyRewardManager => _dailyRewardManager;
		public DailyRewardPage DailyRewardPage => _dailyRewardPage;
		public LootKeys LootKeys => _lootKeys;
		public ChestsPage ChestsPage => _chestsPage;
		public LevelThemesManager LevelThemesManager => _levelThemesManager;
		public LuckyWheelPage LuckyWheelPage => _luckyWheelPage;
		public TestEnemies TestEnemies => _testEnemies;
		public bool IsKillCarWithAmmoEffect => _isKillCarWithAmmoEffect;
		public int ShowDailyRewardsOnLevel => _showDailyRewardsOnLevel;
		
		public Action<GameState> OnGameStateChanged;

		private void Awake()
		{
			// With vSync off, targetFrameRate is the setting that caps the frame rate at 60.
			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
			Instance = this;
			SetGameState(GameState.Gameplay);
		}

		private void Start()
		{
			// The XP dropper is only switched on by this handler once the tutorial completes.
			TutorialController.OnTutorialCompleted += () => { XpDropper.gameObject.SetActive(true); };
			Init();
		}

		/// <summary>
		/// The null-conditional invoke means a change with no subscribers only updates the field.
		/// </summary>
		private void SetGameState(GameState gameState)
		{
			_gameState = gameState;
			OnGameStateChanged?.Invoke(gameState);
		}

		public void RestartLevel()
		{
			_gameplayPage.RestartLevelButton.gameObject.SetActive(false);
			// Restart and NextLevel reload the same scene index; a restart differs only by leaving
			// the level index unchanged.
			StartCoroutine(WaitLoadScene(unloadIndex: 0, loadIndex: 0));
		}

		public void NextLevel(bool isIncrementLevelIndex = true)
		{
			if (isIncrementLevelIndex)
			{
				// The index is stored before the reload so the reloaded scene can read the new
				// value.
				LevelManager.SetLevelIndex(CurrentLevelIndex + 1);
			}

			_gameplayPage.RestartLevelButton.gameObject.SetActive(false);
			StartCoroutine(WaitLoadScene(unloadIndex: 0, loadIndex: 0));
		}

		public void Revive()
		{
			Time.timeScale = 1.0f;
			// Restarting is a transitional state; every path below replaces it with Gameplay,
			// Escape or Chase.
			SetGameState(GameState.Restarting);
			_isLevelLost = false;
			_losePage.gameObject.SetActive(false);
			// Car levels are checked before the level-type switch, so they never reach
			// ReviveEscape or ReviveChase.
			if (LevelManager.CurrentLevel.GetLevel<LevelWithCar>() is LevelWithCar levelWithCar)
			{
				_gameplayPage.gameObject.SetActive(true);
				levelWithCar.Revive(0, 0);
				SetGameState(GameState.Gameplay);
				return;
			}
			switch (LevelManager.CurrentLevel.LevelType)
			{
				// Any level type other than Chase takes the escape revive.
				default:
					ReviveEscape();
					break;
				case LevelType.Chase:
					ReviveChase();
					break;
				
			}
		}

		private void ReviveEscape()
		{
			Time.timeScale = 1.0f;
			_gameplayPage.gameObject.SetActive(true);
			Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();
			Enemy nearestEnemy = null;
			// Every enemy within 300 units overwrites the choice, so the lowest-index one wins:
			// with distances 500, 200 and 50 at indexes 0, 1 and 2, the loop assigns 2 then 1, and
			// index 1 keeps its AI.
			for (int i = enemies.Length - 1; i >= 0; i--)
			{
				if (Vector3.Distance(MainCharacter.transform.position, enemies[i].transform.position) <= 300)
				{
					nearestEnemy = enemies[i];
				}
			}

			foreach (Enemy enemy in enemies)
			{
				if (ReferenceEquals(nearestEnemy, enemy))
				{
					continue;
				}

				enemy.SetEnableAI(false);
				enemy.EnemyBase.Animator.SetFloat("moveSpeed", 0);
				// All other enemies stop and turn to a fixed yaw over one second via DOTween.
				enemy.transform.DORotate(new Vector3(0, -150, 0), 1.0f);
			}

			MainCharacter.ReviveEscape(MainCharacter.KilledEnemiesOnLevel, MainCharacter.XpForLevel, MainCharacter.SuperShoot.PercentCharging * 100f);
			SetGameState(GameState.Escape);
		}

		private void ReviveChase()
		{
			// Only objects tagged "Character" are touched.
			GameObject[] characters = GameObject.FindGameObjectsWithTag("Character");
			foreach (GameObject character in characters)
			{
				if (character.TryGetComponent(out Enemy enemy))
				{
					enemy.SetEnableAI(false);
					enemy.transform.rotation = Quaternion.Euler(0, 160, 0);
					// The gameplay page is only re-shown inside this loop, so it stays hidden if
					// no tagged object has an Enemy component.
					_gameplayPage.gameObject.SetActive(true);
					enemy.EnemyBase.Animator.SetFloat("moveSpeed", 0);
				}
			}

			// The kill count, level XP and super-shoot charge (PercentCharging times 100) are
			// passed back in.
			MainCharacter.ReviveChase(MainCharacter.KilledEnemiesOnLevel, MainCharacter.XpForLevel, MainCharacter.SuperShoot.PercentCharging * 100f);
			SetGameState(GameState.Chase);
		}
	}
}
