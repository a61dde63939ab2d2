/*
 * Copies a dictionary's keys or values into arrays, optionally skipping the first startIndex
 * entries in enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galnevel.Utils
{
    public class DictionaryUtil
    {
        public static TKey[] GetKeys<TKey, TValue>(Dictionary<TKey, TValue> dic)
        {
            return GetKeys<TKey, TValue>(dic, 0);
        }

        /// <summary>
        /// Keeps entries startIndex through Count-1, so five entries with startIndex 2 give three
        /// keys. A startIndex above Count makes the array size negative, which throws
        /// OverflowException.
        /// </summary>
        public static TKey[] GetKeys<TKey, TValue>(Dictionary<TKey, TValue> dic, int startIndex)
        {
            TKey[] array = new TKey[dic.Count - startIndex];
            Array.Copy(dic.Keys.ToArray(), startIndex, array, 0, array.Length);
            return array;
        }

        public static TValue[] GetValues<TKey, TValue>(Dictionary<TKey, TValue> dic)
        {
            return GetValues<TKey, TValue>(dic, 0);
        }

        public static TValue[] GetValues<TKey, TValue>(Dictionary<TKey, TValue> dic, int startIndex)
        {
            TValue[] array = new TValue[dic.Count - startIndex];
            Array.Copy(dic.Values.ToArray(), startIndex, array, 0, array.Length);
            return array;
        }
    }
}
