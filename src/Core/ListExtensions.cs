/*
 * List counterparts of the array helpers: indexed removal, random picks, shuffling and component
 * lookup, all working on the list in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core
{
    public static class ListExtensions
    {
        public static int LastIndex<T>(this List<T> list) => list.Count - 1;
        
        public static T GetAndRemove<T>(this List<T> list, int index)
        {
            var element = list[index];
            list.RemoveAt(index);
            return element;
        }

        /// <summary>
        /// Random.Range's int form excludes its max, so the index stays in range; an empty list
        /// throws.
        /// </summary>
        public static T GetRandom<T>(this List<T> list) => list[Random.Range(0, list.Count)];

        public static T GetRandomAndRemove<T>(this List<T> list) => GetAndRemove(list, Random.Range(0, list.Count));

        public static T GetLast<T>(this List<T> list) => list[list.LastIndex()];

        public static T GetLastAndRemove<T>(this List<T> list) => GetAndRemove(list, list.LastIndex());

        public static List<T> Shuffle<T>(this List<T> list)
        {
            int count = list.Count;
            // Fisher–Yates: slot i swaps with a random slot from i to the end, and the same list
            // is returned.
            for (int i = 0; i < count - 1; i++)
            {
                int swapIndex = Random.Range(i, count);
                T temp = list[i];
                list[i] = list[swapIndex];
                list[swapIndex] = temp;
            }

            return list;
        }

        public static List<T> GetComponents<T>(this List<GameObject> list) => list.Select(l => l.GetComponent<T>()).ToList();

        /// <summary>
        /// Keeps a single slot: it overwrites element 0 when present, so a non-empty list never
        /// grows.
        /// </summary>
        public static List<T> ChangeOrAdd<T>(this List<T> list, T element)
        {
            if (list.Count > 0)
                list[0] = element;
            else
                list.Add(element);

            return list;
        }
    }
}
