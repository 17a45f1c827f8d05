/*
 * One language's texts: its code plus a key-to-text map.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Localization.Data
{
    public class LocalizationLanguage
    {
        public LocalizationLanguage(string languageCode, Dictionary<string, string> textValues)
        {
            LanguageCode = languageCode;
            TextValues = textValues;
        }
        
        /// <summary>
        /// JsonProperty lets Newtonsoft fill these private setters when reading JSON.
        /// </summary>
        [JsonProperty]
        public string LanguageCode { get; private set; }
        
        [JsonProperty]
        public Dictionary<string, string> TextValues { get; private set; }
    }
}
