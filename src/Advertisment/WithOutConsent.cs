/*
 * Consent provider that never prompts or raises its event; consent always exists but is refused,
 * so AppodealAdBehavior initializes immediately without consent.
 */
using System;

namespace Advertisment
{
    public class WithOutConsent : IAskForConsent
    {
        public event Action<bool> OnConsentAnswer = delegate {};
        
        public bool ConsentExists { get { return true; } }
        public bool ConsentResult { get { return false; } }

        public void Ask()
        {
        }
    }
}
