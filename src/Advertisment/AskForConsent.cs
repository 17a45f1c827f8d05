/*
 * Decides whether the device region needs a consent prompt and shows the consent popup. The answer
 * is saved in two prefs-backed flags and broadcast through OnConsentAnswer, which
 * AppodealAdBehavior waits for before it initializes. Outside the listed regions, consent counts
 * as existing and granted without asking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Advertisment
{
    public class AskForConsent : IAskForConsent
    {
        [Inject]
        private readonly PopupManager _popupManager;

        public event Action<bool> OnConsentAnswer = delegate {};

        private readonly SerializedPrefsBool _consentExists = new SerializedPrefsBool("APPODEAL_CONSENT_EXISTS", false);
        private readonly SerializedPrefsBool _consentResult = new SerializedPrefsBool("APPODEAL_CONSENT_RESULT", false);
        /// <summary>
        /// PreciseLocale.GetRegion() is matched exactly against these codes, and a match means the
        /// user must be asked.
        /// </summary>
        private readonly List<string> _countryCodes = new List<string>(){"BE", "EL", "LT", "PT", "BG", "ES", "LU", "RO", "CZ", "FR", "HU", "SI", "DK", "HR", "MT", "SK", "DE", "IT",
                                                         "NL", "FI", "EE", "CY", "AT", "SE", "IE", "LV", "PL", "GB", "CH", "NO", "IS", "LI", "GR"};
        
        /// <summary>
        /// Outside the listed regions both properties return true without reading the stored flags.
        /// </summary>
        public bool ConsentExists { get { return !IsAskingNeeded() || _consentExists.Value; } }
        public bool ConsentResult { get { return !IsAskingNeeded() || _consentResult.Value; } }

        public void Ask()
        {
            // No popup is shown when asking is not needed or when an answer was already saved by
            // an earlier run.
            if(!IsAskingNeeded() || _consentExists.Value)
                return;
            
            // The two actions record agreement and refusal respectively.
            _popupManager.ShowPopup(PopupId.AppodealAskForConsent, null, new Action(() =>
            {
                SetConsent(true);
            }), new Action(() =>
            {
                SetConsent(false);
            }));
        }

        /// <summary>
        /// The flags are saved before the event is raised, so handlers that read ConsentExists or
        /// ConsentResult already see the new answer.
        /// </summary>
        private void SetConsent(bool consent)
        {
            _consentExists.Value = true;
            _consentResult.Value = consent;
            
            OnConsentAnswer(consent);
        }

        private bool IsAskingNeeded()
        {
            return _countryCodes.Contains(PreciseLocale.GetRegion());
        }
    }
}
