using System;

namespace Advertisment
{
    /// <summary>
    /// The user's consent to personalised ads.
    /// </summary>
    public interface IAskForConsent
    {
        event Action<bool> OnConsentAnswer;

        bool ConsentExists { get; }

        bool ConsentResult { get; }

        void Ask();
    }
}
