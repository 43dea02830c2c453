// Stand-in for the framework's Com.Evletro.Common.I18n: the translation table its language files fill.
using System.Collections.Generic;
using System.Globalization;

namespace Com.Evletro.Common.I18n
{
    public static class I18n
    {
        private static readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public static CultureInfo CULTURE { get; } = CultureInfo.InvariantCulture;

        /// <summary>
        /// Adds or replaces the texts read from a language file.
        /// </summary>
        public static void Load(IDictionary<string, string> strings)
        {
            foreach (KeyValuePair<string, string> entry in strings)
                _strings[entry.Key] = entry.Value;
        }

        /// <summary>
        /// A missing key comes back as the key itself.
        /// </summary>
        public static string Get(string key)
        {
            return _strings.TryGetValue(key, out string text) ? text : key;
        }

        public static bool Has(string key)
        {
            return _strings.ContainsKey(key);
        }
    }
}
