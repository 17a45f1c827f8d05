/*
 * Keeps SmartLocalization's LanguageManager and a saved preference in step. The constructor picks
 * and applies a start language, and LocalizationChange applies, saves and announces a new one.
 * GetText reads from whatever LanguageManager has loaded.
 */
using System;
using Localization.Data;
using SmartLocalization;

namespace Localization
{
    /// <summary>
    /// Texts through SmartLocalization's LanguageManager. Starts with the saved language, else the
    /// device language, else English; a chosen language is saved.
    /// </summary>
    public class SmartLocalizationController : ILocalizationController
    {
        private const string DefaultLanguageCode = "en";

        private readonly SerializedPrefsString _savedLanguageCode = new SerializedPrefsString("Common.LanguageCode", string.Empty);

        public event Action<string> OnLocalizationChange = languageCode => { };

        public string CurrentLanguageCode { get; private set; }

        public SmartLocalizationController()
        {
            // Each fallback is tried only when the previous code has no language file.
            var languageCode = _savedLanguageCode.Value;

            if (!LanguageManager.Instance.IsLanguageSupported(languageCode))
                languageCode = new LocalizationLanguagesDictionary().GetLanguageCode();

            if (!LanguageManager.Instance.IsLanguageSupported(languageCode))
                languageCode = DefaultLanguageCode;

            // The start choice is neither saved nor announced, so a fallback is worked out again
            // on every launch.
            LanguageManager.Instance.ChangeLanguage(languageCode);
            CurrentLanguageCode = languageCode;
        }

        /// <summary>
        /// A language without a language file is ignored.
        /// </summary>
        public void LocalizationChange(string languageCode)
        {
            if (!LanguageManager.Instance.IsLanguageSupported(languageCode))
                return;

            LanguageManager.Instance.ChangeLanguage(languageCode);
            CurrentLanguageCode = languageCode;
            _savedLanguageCode.Value = languageCode;

            // Raised even when the code equals the current one.
            OnLocalizationChange(languageCode);
        }

        public string GetText(string key)
        {
            return LanguageManager.Instance.GetTextValue(key);
        }
    }
}
