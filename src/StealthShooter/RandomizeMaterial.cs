/*
 * On every enable, assigns the mesh renderer a random material from the array; integer
 * Random.Range excludes its upper bound.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace StealthShooter
{
    public class RandomizeMaterial : MonoBehaviour
    {
        [SerializeField] private MeshRenderer _meshRenderer;
        [SerializeField] private Material[] _materials;

        private void OnEnable()
        {
            _meshRenderer.material = _materials[Random.Range(0, _materials.Length)];
        }
    }
}
