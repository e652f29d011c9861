using System;
using System.Collections.Generic;
using System.Linq;

namespace MyLibrary
{
    public static class DictionaryExt
    {
        /// <summary>
        /// The value under the key, default(TValue) when there is none; pIgnoreCase matches a
        /// string key in any case ("pageindex" for "pageIndex").
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> pDictionary, TKey pKey, bool pIgnoreCase = false)
        {
            TValue value;
            if (pDictionary.TryGetValue(pKey, out value))
                return value;
            if (pIgnoreCase && pKey is string)
                return pDictionary.Where(x => string.Equals(x.Key as string, pKey as string, StringComparison.OrdinalIgnoreCase)).Select(x => x.Value).FirstOrDefault();
            return default(TValue);
        }
    }

    public static class StringExt
    {
        /// <summary>The text as an integer; 0 when it is empty or not an integer.</summary>
        public static int GetInt(this string pText)
        {
            int value;
            return int.TryParse(pText, out value) ? value : 0;
        }
    }
}
