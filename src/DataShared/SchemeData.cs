/*
 * A dictionary from key to a list of strings, with a check for whether a key's list holds a value.
 */
using System.Collections.Generic;

namespace DataShared
{
    public class SchemeData : Dictionary<string, List<string>>
    {
        public const string Language = "Language";
        public const string EnglishLanguage = "English";
        public const string ChineseLanguage = "Chinese";

        public bool Contains(string key, string value)
        {
            // A missing key or a null list gives false instead of throwing.
            return TryGetValue(key, out List<string> list) && list != null && list.Contains(value);
        }
    }
}
