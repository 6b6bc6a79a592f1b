/*
 * Hides every object in the named group, then shows one picked uniformly at random.
 */
using System;
using UnityEngine;

namespace StealthShooter
{
    [Serializable]
    public struct AdditionalObjectsGroup
    {
        public string Name;
        public GameObject[] Objects;

        public void Randomize()
        {
            Array.ForEach(Objects, obj => obj.SetActive(false));

            Objects[UnityEngine.Random.Range(0, Objects.Length)].SetActive(true);
        }
    }
}
