/*
 * Adds ForEach extensions to Dictionary that run an action on each pair, passed either as a
 * KeyValuePair or as a key and a value. Both return the same dictionary, so calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    public static class DictionaryExtensions
    {
        public static Dictionary<K, V> ForEach<K, V>(this Dictionary<K, V> dictionary, Action<KeyValuePair<K, V>> action)
        {
            foreach (var pair in dictionary)
                action(pair);

            return dictionary;
        }

        public static Dictionary<K, V> ForEach<K, V>(this Dictionary<K, V> dictionary, Action<K, V> action)
        {
            foreach (var pair in dictionary)
                action(pair.Key, pair.Value);

            return dictionary;
        }
    }
}
