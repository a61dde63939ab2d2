using System.Collections.Generic;

namespace Galnevel.Utils
{
    public class DictionaryUtil
    {
        public static TKey[] GetKeys<TKey, TValue>(Dictionary<TKey, TValue> dic)
        {
            return GetKeys<TKey, TValue>(dic, 0);
        }

        public static TKey[] GetKeys<TKey, TValue>(Dictionary<TKey, TValue> dic, int startIndex)
        {
            TKey[] array = new TKey[dic.Count - startIndex];
            dic.Keys.CopyTo(array, startIndex);
            return array;
        }

        public static TValue[] GetValues<TKey, TValue>(Dictionary<TKey, TValue> dic)
        {
            return GetValues<TKey, TValue>(dic, 0);
        }

        public static TValue[] GetValues<TKey, TValue>(Dictionary<TKey, TValue> dic, int startIndex)
        {
            TValue[] array = new TValue[dic.Count - startIndex];
            dic.Values.CopyTo(array, startIndex);
            return array;
        }
    }
}
