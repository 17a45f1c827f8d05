/*
 * Translates Unity's SystemLanguage values into the short language codes the localization data
 * uses. The parameterless GetLanguageCode reads the device's Application.systemLanguage and passes
 * it to the overload, which looks it up in a fixed table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Localization.Data
{
    public class LocalizationLanguagesDictionary
    {
        /// <summary>
        /// Afrikaans and Unknown both map to "Unknown", the same string the lookup returns for any
        /// language missing from this table.
        /// </summary>
        private readonly Dictionary<SystemLanguage, string> _dictionary = new Dictionary<SystemLanguage, string>
        {
            {SystemLanguage.Arabic, "ar"},
            {SystemLanguage.Basque, "eu"},
            {SystemLanguage.Belarusian, "be"},
            {SystemLanguage.Bulgarian, "bg"},
            {SystemLanguage.Catalan, "ca"},
            {SystemLanguage.Chinese, "zh"},
            {SystemLanguage.ChineseSimplified, "zh-sp"},
            {SystemLanguage.ChineseTraditional, "zh-tr"},
            {SystemLanguage.Czech, "cs"},
            {SystemLanguage.Danish, "da"},
            {SystemLanguage.Dutch, "ni"},
            {SystemLanguage.English, "en"},
            {SystemLanguage.Estonian, "et"},
            {SystemLanguage.Faroese, "fo"},
            {SystemLanguage.Finnish, "fi"},
            {SystemLanguage.French, "fr"},
            {SystemLanguage.German, "de"},
            {SystemLanguage.Greek, "el"},
            {SystemLanguage.Hebrew, "he"},
            {SystemLanguage.Hungarian, "hu"},
            {SystemLanguage.Icelandic, "is"},
            {SystemLanguage.Indonesian, "id"},
            {SystemLanguage.Italian, "it"},
            {SystemLanguage.Japanese, "jp"},
            {SystemLanguage.Korean, "ko"},
            {SystemLanguage.Latvian, "lv"},
            {SystemLanguage.Lithuanian, "lt"},
            {SystemLanguage.Norwegian, "no"},
            {SystemLanguage.Polish, "pl"},
            {SystemLanguage.Portuguese, "pt"},
            {SystemLanguage.Romanian, "ro"},
            {SystemLanguage.Russian, "ru"},
            {SystemLanguage.SerboCroatian, "sr"},
            {SystemLanguage.Slovak, "sk"},
            {SystemLanguage.Slovenian, "sl"},
            {SystemLanguage.Spanish, "sp"},
            {SystemLanguage.Swedish, "sv"},
            {SystemLanguage.Thai, "th"},
            {SystemLanguage.Turkish, "tr"},
            {SystemLanguage.Ukrainian, "uk"},
            {SystemLanguage.Vietnamese, "vi"},
            {SystemLanguage.Afrikaans, "Unknown"},
            {SystemLanguage.Unknown, "Unknown"}
        };

        /// <summary>
        /// The result follows the device setting, so a device set to German returns "de".
        /// </summary>
        public string GetLanguageCode()
        {
            return GetLanguageCode(Application.systemLanguage);
        }

        public string GetLanguageCode(SystemLanguage systemLanguage)
        {
            string result = string.Empty;
            
            // TryGetValue fills result only on a hit; on a miss the method returns "Unknown"
            // instead.
            return _dictionary.TryGetValue(systemLanguage, out result) ? result : "Unknown";
        }
    }
}
