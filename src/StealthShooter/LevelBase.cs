/*
 * Holds the lifecycle shared by levels. Init resets the started flag and fetches theme data,
 * LevelStart records the start time and shows matching theme objects, and LevelWin stamps the end
 * time once and raises OnLevelWin. Subclasses override these and call the base versions.
 * LevelManager reads LevelThemeData right after Init, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using DG.Tweening;

namespace StealthShooter
{
	public class LevelBase : SerializedMonoBehaviour
	{
		public LevelType LevelType { get; protected set; } = LevelType.Default;
		[SerializeField] private string _guid;
		[SerializeField] protected Transform _startLevelPoint;
		[SerializeField] private Sprite _groupSprite;
		[SerializeField] private LevelThemeType _theme;
		[SerializeField] private List<LevelThemeObject> _levelThemeObjects;
		[SerializeField] private bool _isTutorial;

		private float? _startLevelTime;
		private float? _endLevelTime;

		[HideInInspector] public Action OnLevelStarted;
		[HideInInspector] public Action OnLevelWin;
		public Transform StartLevelPoint => _startLevelPoint;

		/// <summary>
		/// A missing timestamp falls back to the current time. Before start this reads 0; if
		/// started at 10 and now 25 it gives 15; once won at 40 it stays at 30.
		/// </summary>
		public float LevelPlayTime => (_endLevelTime ?? Time.time) - (_startLevelTime ?? Time.time);
		public bool IsLevelStarted { get; private set; }
		public string GUID => _guid;
		public Sprite GroupSprite => _groupSprite;
		public LevelThemeType Theme => _theme;
		public LevelThemeData LevelThemeData { get; private set; }
		public bool IsTutorial => _isTutorial;

		public virtual void LevelLose()
		{
			GameManager.Instance.WinPage.gameObject.SetActive(false);
			// The analytics level number is the zero-based current index plus one.
			AnalyticsManager.Instance?.AnalyticsSendLevelFail(GameManager.Instance.CurrentLevelIndex + 1, PrefsContainer.SelectedBowIndex.ToString(), PrefsContainer.SelectedHandIndex.ToString(), LevelType);
		}

		public virtual void LevelWin()
		{
			// A second win call returns here, so OnLevelWin fires at most once per instance.
			if (_endLevelTime.HasValue) return;
			_endLevelTime = Time.time;
			OnLevelWin?.Invoke();
		}

		public virtual void LevelStart()
		{
			_startLevelTime = Time.time;
			IsLevelStarted = true;

			// Each theme object is shown only when its LevelType matches this level's type and is
			// hidden otherwise.
			_levelThemeObjects.ForEach(themeObject => themeObject.GameObject.SetActive(themeObject.LevelType == LevelType));
		}

		public virtual void Init()
		{
			IsLevelStarted = false;
			LevelThemeData = GameManager.Instance.LevelThemesManager.GetTheme(LevelType, _theme);
		}

		protected void UpdateUI()
		{
			GameManager.Instance.GameplayPage.SetXpForLevel(GameManager.Instance.MainCharacter.XpForLevel);
		}

		public virtual void Finish()
		{
		}

		public virtual void KillAllEnemies(Vector3 AmmoHitPosition) { }

		[Serializable]
		public class LevelThemeObject
		{
			public LevelType LevelType;

			[Required]
			public GameObject GameObject;
		}
	}
}
