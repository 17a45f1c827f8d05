/*
 * Mutes all game audio while a non-banner ad plays and restores it when the ad closes, by setting
 * AudioListener.volume to 0 or 1. Zenject calls Initialize to subscribe to the ad controller's
 * show and close events and Dispose to unsubscribe.
 */
using UnityEngine;
using Zenject;
using System;

namespace Advertisment.Additional
{
    /// <summary>
    /// Отключение звука когда воспроизводится реклама 
    /// </summary>
    public sealed class AdvertismentSoundSwitcher : IInitializable, IDisposable
    {
        [Inject] private readonly AdvertismentController _advertismentController;

        public AdvertismentSoundSwitcher()
        {
        }

        public void Initialize()
        {
            _advertismentController.OnClosed += OnClosedHandler;
            _advertismentController.OnShowed += OnShowedHandler;
        }

        public void Dispose()
        {
            _advertismentController.OnClosed -= OnClosedHandler;
            _advertismentController.OnShowed -= OnShowedHandler;
        }

        private void OnClosedHandler(AdType ad)
        {
            // Banner events are ignored, so banners leave the volume untouched.
            if (ad == AdType.Banner_bottom || ad == AdType.Banner_top) return;

            SetGameSound(true);
        }

        private void OnShowedHandler(AdType ad)
        {
            if (ad == AdType.Banner_bottom || ad == AdType.Banner_top) return;

            SetGameSound(false);
        }

        private void SetGameSound(bool isEnabled)
        {
            AdvertismentController.DebugMessage($"AdvertismentSoundSwitcher SetGameSound = {isEnabled}");
            // Restoring always sets 1, not whatever volume was set before the ad.
            AudioListener.volume = isEnabled ? 1f : 0f;
        }
    }
}
