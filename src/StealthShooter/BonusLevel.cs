/*
 * Runs a timed bonus round in which enemies spawn inside a start area, walk to random destination
 * transforms, and are replaced after a random delay when killed. Init builds the countdown timer,
 * whose updates drive the on-screen bonus timer and call LevelWin at zero. LevelStart must come
 * after Init, since it resets that timer. LevelStart disables the start-area collider, spawns the
 * opening wave with AI off, and starts a coroutine that re-enables the collider, bakes the NavMesh
 * and only then switches those enemies' AI on. Enemies leave the shared _enemiesOnLevel list
 * either by reaching their destination or by being killed; only kills schedule a replacement, and
 * LevelWin stops further replacements.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Core;

namespace StealthShooter
{
    public class BonusLevel : LevelBase
    {
        [SerializeField] private Transform _lookPoint;
        [SerializeField] private NavMeshSurface _navMeshSurface;
        [SerializeField] private AlertButton[] _alertButtons;

        [Space]
        [SerializeField] private float _levelDuration;
        [SerializeField] private int _startEnemiesCount;
        [SerializeField] private BoxRandomPoint _startRandomPoint;
        [SerializeField] private LineRandomPoint[] _lineRandomPoints;
        [SerializeField] private Transform[] _destinations;
        [SerializeField] private BonusLevelSpawnerData[] _spawnerData;
        [SerializeField] private Vector2Int _rangeCountSpawn;
        [SerializeField] private Vector2 _rangeSpawnTime;

        private List<Enemy> _enemiesOnLevel = new List<Enemy>();
        /// <summary>
        /// Gates the delayed respawns in OnKilledEnemy. LevelStart sets it and LevelWin clears it,
        /// so a delay still running when the level ends spawns nothing.
        /// </summary>
        private bool _isNeedSpawnEnemies;
        private ChanceSelector<BonusLevelSpawnerData> _spawnChanceSelector;
        private Timer _timerLevelDuratuion;
        /// <summary>
        /// Holds only the delay started by a non-player kill, so KillAllEnemies can cancel it;
        /// delays from player kills are not stored and still fire.
        /// </summary>
        private DG.Tweening.Tween _delaySpawnTween;
        public Transform LookPoint => _lookPoint;

        private void OnDestroy()
        {
            _timerLevelDuratuion.Dispose();
        }

        public override void Init()
        {
            LevelType = LevelType.Bonus;
            base.Init();

            _timerLevelDuratuion = new Timer();
            _timerLevelDuratuion.TimerDuratuionUpdated += (x) =>
            {
                GameManager.Instance.BonusLevelTimer.SetTime(Mathf.CeilToInt(x));
                if (x <= 0)
                {
                    LevelWin();
                }
            };
        }

        private IEnumerator GenerateNavMesh()
        {
            // The start area collider is turned back on after two real-time seconds, just before
            // the bake, and agents stay disabled until the mesh exists.
            yield return new WaitForSecondsRealtime(2f);
            _startRandomPoint.SetActiveCollider(true);
            _navMeshSurface.BuildNavMesh();
            yield return null;
            foreach (Enemy enemy in _enemiesOnLevel)
                enemy.SetEnableAI(true);
        }

        public override void LevelStart()
        {
            base.LevelStart();
            _startRandomPoint.SetActiveCollider(false);
            _isNeedSpawnEnemies = true;
            StartCoroutine(GenerateNavMesh());

            // The coroutine has already paused at its two-second wait, so this opening wave is in
            // _enemiesOnLevel before GenerateNavMesh enables AI.
            SpawnEnemies();
            _timerLevelDuratuion.ResetTimer(_levelDuration);
        }

        public override void LevelWin()
        {
            base.LevelWin();
            _isNeedSpawnEnemies = false;
        }

        private void SpawnEnemies()
        {
            _spawnChanceSelector = new ChanceSelector<BonusLevelSpawnerData>();
            foreach (var data in _spawnerData)
                _spawnChanceSelector.AddChance(data.Chance, data);

            for (int i = 0; i < _startEnemiesCount; i++)
            {
                // The opening wave samples the start area with useGround off; respawns in
                // OnKilledEnemy turn it on.
                _startRandomPoint.useGround = false;
                if (_startRandomPoint.TryGetRandomPoint(out Vector3 point))
                    SpawnEnemy(_spawnChanceSelector.GetRandom(), point);
            }
        }

        /// <summary>
        /// Picks one of the line spawn points uniformly and returns null when it yields no
        /// position, so callers must check the result.
        /// </summary>
        private Enemy SpawnEnemy(BonusLevelSpawnerData data)
        {
            LineRandomPoint randomPoint = _lineRandomPoints[Random.Range(0, _lineRandomPoints.Length)];
            if (!randomPoint.TryGetRandomPoint(out Vector3 point))
                return null;

            return SpawnEnemy(data, point);
        }

        private Enemy SpawnEnemy(BonusLevelSpawnerData data, Vector3 startPosition)
        {
            Transform destination = _destinations[Random.Range(0, _destinations.Length)];

            Enemy enemy = Instantiate(data.Pool.Prefab, startPosition, Quaternion.identity).GetComponent<Enemy>();
            enemy.transform.SetParent(transform, true);
            enemy.Init();

            // AI starts disabled; GenerateNavMesh turns it on for the opening wave and
            // EnableEnemyAgent turns it on for respawns.
            enemy.SetEnableAI(false);
            enemy.OnCompleteMovement(_ =>
            {
                OnCompleteMovementEnemy(enemy);
            });
            enemy.MoveTo(destination);
            enemy.OnKilled += OnKilledEnemy;
            _enemiesOnLevel.Add(enemy);

            // Subscribed after OnKilledEnemy, so on a kill this UI refresh runs after the enemy
            // has been removed from the list and its replacement scheduled.
            enemy.OnKilled += (_, e) =>
            {
                UpdateUI();
            };
            UpdateUI();

            return enemy;
        }

        private IEnumerator EnableEnemyAgent(Enemy enemy, Transform destination)
        {
            yield return new WaitForSecondsRealtime(2f);

            enemy.SetEnableAI(true);
            enemy.OnCompleteMovement(_ =>
            {
                OnCompleteMovementEnemy(enemy);
            });
            enemy.MoveTo(destination);
        }

        /// <summary>
        /// Reaching the destination removes and destroys the enemy without scheduling a
        /// replacement.
        /// </summary>
        private void OnCompleteMovementEnemy(Enemy enemy)
        {
            enemy.OnKilled -= OnKilledEnemy;
            _enemiesOnLevel.Remove(enemy);
            Destroy(enemy.gameObject);
        }

        private void OnKilledEnemy(bool isKilledByPlayer, Enemy enemy)
        {
            enemy.OnKilled -= OnKilledEnemy;
            _enemiesOnLevel.Remove(enemy);
            Destroy(enemy.gameObject);

            System.Action onAway = () =>
            {
                _delaySpawnTween = null;

                if (_isNeedSpawnEnemies)
                {
                    _startRandomPoint.useGround = true;
                    if (_startRandomPoint.TryGetRandomPoint(out Vector3 point))
                    {
                        Enemy newEnemy = SpawnEnemy(_spawnChanceSelector.GetRandom(), point);
                        if(newEnemy)
                            StartCoroutine(EnableEnemyAgent(newEnemy, _destinations[Random.Range(0, _destinations.Length)]));
                    }
                }
            };

            // Both bounds are truncated to int, and the integer Random.Range excludes its maximum,
            // so a range of (2.7, 5.9) gives a delay of 2, 3 or 4 seconds.
            if (isKilledByPlayer)
                DOVirtual.DelayedCall(Random.Range((int)_rangeSpawnTime.x, (int)_rangeSpawnTime.y), () => onAway.Invoke());
            else
                _delaySpawnTween = DOVirtual.DelayedCall(Random.Range((int)_rangeSpawnTime.x, (int)_rangeSpawnTime.y), () => onAway.Invoke());
        }

        public override void KillAllEnemies(Vector3 ammoHitPosition)
        {
            // Cancels a pending non-player respawn before the sweep, so that delay cannot add an
            // enemy right after everything is killed.
            if (_delaySpawnTween != null)
            {
                _delaySpawnTween.Kill();
                _delaySpawnTween = null;
            }

            // Kill raises OnKilled, whose handler removes the enemy from this list, so the foreach
            // walks a copy.
            foreach (Enemy enemy in _enemiesOnLevel.ToArray())
            {
                enemy.Kill(ammoHitPosition);
            }
        }
    }
}
