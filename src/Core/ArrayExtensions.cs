/*
 * Helpers that treat fixed-size arrays like lists, plus random picks, shuffling and chaining
 * helpers. Every method that adds or removes elements calls Array.Resize, which allocates a new
 * array and copies into it. Methods taking the array by ref replace the caller's variable with
 * that new array. Include and the extension form of Remove return the new array instead.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core
{
    public static class ArrayExtensions
    {
        public static int LastIndex<T>(this T[] array) => array.Length - 1;

        /// <summary>
        /// Costs one allocation and a full copy per call, so adding many items in a loop is O(n²)
        /// overall.
        /// </summary>
        public static void Add<T>(ref T[] array, T element)
        {
            Array.Resize(ref array, array.Length + 1);
            array[array.LastIndex()] = element;
        }

        public static void AddRange<T>(ref T[] array, T[] element)
        {
            // The new items fill the tail. With an array of length 3 and element of length 2, the
            // new length is 5, and element[0] and element[1] land at 3 and 4.
            Array.Resize(ref array, array.Length + element.Length);
            for (int i = 0; i < element.Length; i++)
            {
                array[array.Length - element.Length + i] = element[i];
            }
        }

        public static void Insert<T>(ref T[] array, int index, T element)
        {
            Array.Resize(ref array, array.Length + 1);
            // Copies from the end toward index so no element is overwritten before it has moved.
            // An index equal to the old length simply appends.
            for (int i = array.LastIndex(); i > index; i--)
                array[i] = array[i - 1];
            array[index] = element;
        }

        public static void RemoveAt<T>(ref T[] array, int index)
        {
            if (array.Length == 1)
            {
                Array.Resize(ref array, 0);
                return;
            }

            // Every element after index moves one slot left, then the resize drops the duplicated
            // last slot.
            for (int i = index; i < array.Length - 1; i++)
                array[i] = array[i + 1];

            Array.Resize(ref array, array.Length - 1);
        }

        public static void Remove<T>(ref T[] array, T element)
        {
            int count = 0;
            // Single-pass compaction: count is the number of matches so far, and each kept element
            // moves left by count. Removing a from [a,b,a,c] moves b to 0 and c to 1, then resizes
            // to [b,c], keeping their order.
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Equals(element))
                {
                    count++;
                }
                else if (count > 0)
                {
                    array[i - count] = array[i];
                }
            }

            Array.Resize(ref array, array.Length - count);
        }

        public static T[] Include<T>(this T[] array, T element)
        {
            // Add only replaces this method's copy of the reference, so the caller's array keeps
            // its size; the grown array is the return value.
            Add(ref array, element);
            return array;
        }

        public static T[] Remove<T>(this T[] array, T element)
        {
            // Compacting a clone leaves the source array unchanged.
            var result = (T[])array.Clone();
            Remove(ref result, element);
            return result;
        }

        public static void Clear<T>(ref T[] array)
        {
            Array.Resize(ref array, 0);
        }

        public static T GetAndRemove<T>(ref T[] array, int index)
        {
            // Read before the shift, because the shift overwrites this slot.
            var element = array[index];

            if (array.Length == 1)
            {
                Array.Resize(ref array, 0);
                return element;
            }

            for (int i = index; i < array.Length - 1; i++)
                array[i] = array[i + 1];

            Array.Resize(ref array, array.Length - 1);

            return element;
        }

        /// <summary>
        /// The int overload of Random.Range excludes its max, so the index falls in 0 to Length -
        /// 1.
        /// </summary>
        public static T GetRandomAndRemove<T>(ref T[] array) =>
            GetAndRemove(ref array, UnityEngine.Random.Range(0, array.Length));

        public static T GetLastAndRemove<T>(ref T[] array) => GetAndRemove(ref array, array.LastIndex());

        public static T GetFirstAndRemove<T>(ref T[] array) => GetAndRemove(ref array, 0);

        /// <summary>
        /// On an empty array, Range(0, 0) yields 0 and the indexer throws.
        /// </summary>
        public static T GetRandom<T>(this T[] array) => array[UnityEngine.Random.Range(0, array.Length)];

        public static T GetLast<T>(this T[] array) => array[array.LastIndex()];

        public static T[] Shuffle<T>(this T[] array)
        {
            // Fisher–Yates in place: slot i swaps with a random slot from i to the end, so every
            // order is equally likely. The same instance is returned.
            for (var i = 0; i < array.Length - 1; i++)
            {
                int randomIndex = UnityEngine.Random.Range(i, array.Length);
                T temp = array[i];
                array[i] = array[randomIndex];
                array[randomIndex] = temp;
            }

            return array;
        }

        /// <summary>
        /// Maps each component to a sibling of type T on the same GameObject; the entry is null
        /// where none exists.
        /// </summary>
        public static T[] GetComponents<P, T>(this P[] array) where P : Component => array.Select(p => p.GetComponent<T>()).ToArray();

        public static T[] ForEach<T>(this T[] array, Action<T> action)
        {
            // Returns the array itself so calls can be chained.
            Array.ForEach(array, action);

            return array;
        }
        
        public static T[] ForEach<T>(this T[] array, Action<T, int> action)
        {
            for (int i = 0; i < array.Length; i++)
            {
                action(array[i], i);
            }

            return array;
        }
    }
}
