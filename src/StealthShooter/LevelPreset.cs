/*
 * Drives one level section. Init hides its enemies, extra LOD objects and optional path, prepares
 * key cages and wires surveillance camera events with AI off. EnableAiOnPreset later activates
 * enemies and camera AI, EnterToPresset shows the hidden LOD objects, and completion is reported
 * through OnPresetCompleted. Alert handling keeps a list of alerted enemies and can briefly slow
 * game time, ramping it back with a tween held in _alertSlowmotionTween.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace StealthShooter
{
    [SelectionBase]
    public class LevelPreset : MonoBehaviour
    {
        [SerializeField] private GameObject[] _additionalObjectsForLod;
        [Space]
        [SerializeField] private Core.MovementTrafficType _movementTrafficType;
        [SerializeField] private AlertButton _alertButton;
        [SerializeField] private Transform _additionalPath;
        [SerializeField] private Transform _ground;
        [SerializeField] private Transform _bridge;
        [SerializeField] private Transform _upperPlatform;
        [SerializeField] private Transform _lookPoint;
        [SerializeField] private Vector3[] _pathToPresset;
        [SerializeField] public Enemy[] _enemies;
        [SerializeField] public SurveillanceCamera[] _surveillanceCameras;
        [SerializeField] private LODGroup _lodGroup;
        [SerializeField] private bool _hasAdditionalPath;
        [SerializeField] private bool _isGaratKeyCageSetted;

        [SerializeField] private List<Enemy> _enemiesAlertSlowmotion;
        [SerializeField] private bool _isEnabledAlertSlowmotion;
        [SerializeField] private GameObject[] _additionalMapElementsForBuild;
        /// <summary>
        /// Filled only by Init, so ActiveKeyCages is null before it runs.
        /// </summary>
        private List<KeyCage> _keyCages;
        /// <summary>
        /// Only one slow-motion tween is kept; a new alert completes the previous one first.
        /// </summary>
        private Tween _alertSlowmotionTween;

        /// <summary>
        /// Raised with 15, the camera position and a null enemy when one of several cameras fires
        /// OnLost.
        /// </summary>
        public Action<int, Vector3, Enemy> OnRadioWave;
        public Action OnPresetCompleted;

        public Core.MovementTrafficType MovementTrafficType => _movementTrafficType;
        public Transform LookPressetPoint => _lookPoint;
        public Transform Ground => _ground;
        public AlertButton AlertButton => _alertButton;
        public Vector3[] PathToPresset => _pathToPresset;
        public Enemy[] Enemies => _enemies;
        public List<KeyCage> ActiveKeyCages => _keyCages;
        public LODGroup LODGroup => _lodGroup;
        public bool HasAdditionalPath => _hasAdditionalPath;
        public Transform EnemiesContainer => transform;
        public Transform KeysContainer => transform;
        public GameObject[] AdditionalMapElementsForBuild => _additionalMapElementsForBuild;

        public void Init(Vector3 offsetCameraLook, float offsetCameraLookBySide, bool isGarantKeyCage)
        {
            foreach (var platformObj in _additionalObjectsForLod)
            {
                platformObj.SetActive(false);
            }

            foreach (var enemy in _enemies)
            {
                enemy.gameObject.SetActive(false);
            }

            if (_hasAdditionalPath)
                _additionalPath.parent.gameObject.SetActive(false);

            // Passing true also collects cages on inactive children.
            KeyCage[] keyCages = GetComponentsInChildren<KeyCage>(true);

            if (keyCages != null)
            {
                _keyCages = new List<KeyCage>(keyCages);
                _keyCages.ForEach(cage => cage.Init(isGarantKeyCage));

                // Without the guarantee one cage is hidden at random; Random.Range excludes its
                // upper bound, so with 3 cages the index is 0, 1 or 2.
                if (isGarantKeyCage == false && _keyCages.Count > 0)
                {
                    int randomKeyIndex = UnityEngine.Random.Range(0, _keyCages.Count);
                    _keyCages[randomKeyIndex].gameObject.SetActive(false);
                    _isGaratKeyCageSetted = true;
                }
            }

            foreach (var camera in _surveillanceCameras)
            {
                camera.SetEnableAI(false);
                // A lone camera finishes the preset when it fires OnLost; with several, each only
                // sends a radio wave from its own position.
                if (_surveillanceCameras.Length == 1)
                    camera.OnLost += CompletedPresset;
                else
                    camera.OnLost += () => OnRadioWave?.Invoke(15, camera.transform.position, null);
            }
        }

        /// <summary>
        /// Call after Init, which left enemies inactive and camera AI off.
        /// </summary>
        public void EnableAiOnPreset()
        {
            foreach (var enemy in _enemies)
            {
                enemy.SetEnableAI(true);
                enemy.gameObject.SetActive(true);
            }

            foreach (var camera in _surveillanceCameras)
            {
                camera.SetEnableAI(true);
            }
        }

        /// <summary>
        /// Only hides enemies; camera AI stays as it was.
        /// </summary>
        public void DisableAiOnPreset()
        {
            foreach (var enemy in _enemies)
            {
                enemy.gameObject.SetActive(false);
            }
        }

        public void KillAllEnemies(Vector3 ammoHitPosition)
        {
            foreach (var enemy in _enemies)
            {
                // Enemies already dead are skipped.
                if (enemy.IsLive) enemy.Kill(ammoHitPosition);
            }
        }

        public void EnterToPresset()
        {
            // Reverses the hiding done in Init.
            foreach (var platformObj in _additionalObjectsForLod)
            {
                platformObj.SetActive(true);
            }
        }

        public void CompletedPresset()
        {
            OnPresetCompleted?.Invoke();
        }

        /// <summary>
        /// Each call adds a fresh OnKilled handler, so repeated calls for the same
        /// enemy stack subscriptions even though the list keeps one entry.
        /// </summary>
        public void AddAlertEnemy(Enemy enemy)
        {
            // The handler drops the enemy from the alert list once it is killed.
            enemy.OnKilled += (_, __) => {
                RemoveAlertEnemy(enemy);
            };

            if (!_enemiesAlertSlowmotion.Contains(enemy))
            {
                _enemiesAlertSlowmotion.Add(enemy);
            }

            if (_isEnabledAlertSlowmotion)
            {
                // Kill(true) completes the running tween before the new dip in time scale starts.
                _alertSlowmotionTween?.Kill(true);
                Time.timeScale = 0.05f;
                // Ramps time scale from 0.05 back to 1 over a duration of 2.
                _alertSlowmotionTween = DOTween.To(x => Time.timeScale = x, 0.05f, 1, 2);
            }
        }

        public void RemoveAlertEnemy(Enemy enemy)
        {
            if (_enemiesAlertSlowmotion.Contains(enemy))
            {
                _enemiesAlertSlowmotion.Remove(enemy);
            }
        }

        private void SetActiveAlertSlowmotion(bool active)
        {
            _isEnabledAlertSlowmotion = active;
            if (active == false)
            {
                _alertSlowmotionTween?.Kill(true);
                // Restores normal speed even if no tween was running.
                Time.timeScale = 1;
            }
        }
    }
}
