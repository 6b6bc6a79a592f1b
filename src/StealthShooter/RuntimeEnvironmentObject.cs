/*
 * An environment chunk that exposes its size for distance culling, hands out its enemy spawn
 * points one at a time and applies the current level theme to its theme objects.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace StealthShooter
{
    public class RuntimeEnvironmentObject : MonoBehaviour
    {
        [SerializeField] private Vector3 _size;
        [SerializeField] private Vector3 _offset;
        [SerializeField] private Transform[] _enemySpawnPoints;
        [SerializeField] private List<LevelThemeObject> _levelThemeObjects;


        public PoolableElement PoolableElement { get; private set; }
        public Vector3 Size => _size;

        private List<Transform> _unusedSpawnPoints;

        private void OnEnable()
        {
            // Rebuilding the list on every enable gives a chunk taken again from the pool all its
            // spawn points back.
            _unusedSpawnPoints = new List<Transform>();
            _unusedSpawnPoints.AddRange(_enemySpawnPoints);
            gameObject.SetLayerRecursively(LayerMask.NameToLayer("Enemy"));
        }

        private void Start()
        {
            // Start runs once per object, so the component lookup and the theme are not refreshed
            // when the pool reuses it.
            PoolableElement = GetComponent<PoolableElement>();

            var theme = GameManager.Instance.LevelManager.CurrentLevel.Theme;
            _levelThemeObjects.ForEach(themeObject => themeObject.SetTheme(theme));
        }


        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireCube(_offset, _size);
        }

        public Transform GetRandomSpawnPoint()
        {
            if (_unusedSpawnPoints.Count == 0)
            {
                return null;
            }

            return _unusedSpawnPoints[UnityEngine.Random.Range(0, _unusedSpawnPoints.Count)];
        }

        public void UseSpawnPoint(Transform spawnPoint)
        {
            // Remove does nothing for a point that is not in the list, including null.
            _unusedSpawnPoints.Remove(spawnPoint);
        }
    }
}
