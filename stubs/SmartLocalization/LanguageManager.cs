// Replacement for SmartLocalization's LanguageManager: texts come from the language files
// Resources/Localization/<code>.json (one JSON object, key -> text), loaded with
// Resources.Load<TextAsset>. A language is supported when its file exists. The first use loads
// English ("en"). A missing key gives null, as in SmartLocalization. EngineLoop.Reset drops the
// instance.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string LanguagesPath = "Localization/";
        private const string DefaultLanguageCode = "en";

        private static LanguageManager _instance;

        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LanguageManager();
                    _instance.ChangeLanguage(DefaultLanguageCode);
                }

                return _instance;
            }
        }


        public event Action<LanguageManager> OnChangeLanguage;

        /// <summary>The code of the loaded language, null before any.</summary>
        public string LoadedLanguageCode { get; private set; }

        static LanguageManager()
        {
            EngineLoop.OnReset += () => _instance = null;
        }

        public bool IsLanguageSupported(string languageCode)
        {
            return !string.IsNullOrEmpty(languageCode) && Resources.Load<TextAsset>(LanguagesPath + languageCode) != null;
        }

        /// <summary>
        /// Loads the language's file; an unsupported code leaves the current language.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            var file = string.IsNullOrEmpty(languageCode) ? null : Resources.Load<TextAsset>(LanguagesPath + languageCode);

            if (file == null)
            {
                Debug.LogWarning("LanguageManager: no language file for " + languageCode);
                return;
            }

            _texts = JsonSerializer.Deserialize<Dictionary<string, string>>(file.text) ?? new Dictionary<string, string>();
            LoadedLanguageCode = languageCode;
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
