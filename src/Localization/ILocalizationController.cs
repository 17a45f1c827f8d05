using System;

namespace Localization
{
    public interface ILocalizationController
    {
        /// <summary>
        /// Raised with the new language code after the texts have switched.
        /// </summary>
        event Action<string> OnLocalizationChange;

        string CurrentLanguageCode { get; }

        void LocalizationChange(string languageCode);

        string GetText(string key);
    }
}
