/*
 * Randomize replaces the renderer's whole material array with one entry chosen uniformly, keeping
 * the current materials when the list is empty, and then has each accessory group randomize.
 */
using System;
using Core;
using UnityEngine;

namespace StealthShooter
{
    /// <summary>
    /// Picks a random material set and one accessory per group.
    /// </summary>
    public class EnemySkinRandomizer : MonoBehaviour
    {
        [SerializeField] private AdditionalObjectsGroup[] _additionalObjectsGroups;
        [SerializeField] private SkinnedMeshRenderer _renderer;

        [SerializeField] private EnemyMaterialDataForRandom[] _enemyMaterialDataForRandoms;
        public void Randomize(Enemy enemy)
        {
            if (_enemyMaterialDataForRandoms.Length > 0)
            {
                _renderer.materials = _enemyMaterialDataForRandoms[UnityEngine.Random.Range(0, _enemyMaterialDataForRandoms.Length)].GetEnemyMaterials;
            }

            // Each group is a struct copy, which is enough because Randomize only toggles the
            // GameObjects the group references.
            Array.ForEach(_additionalObjectsGroups, group => group.Randomize());
        }
    }
}
