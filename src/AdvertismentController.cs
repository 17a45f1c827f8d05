/*
 * Wraps the bound IAdBehavior: Initialize subscribes to its events and starts it, and every event
 * is raised again unchanged. While a paid or unlock-all flag is set, Show and IsAvailable answer
 * false without asking the network.
 */
using System;
using Advertisment;
using UnityEngine;
using Zenject;

/// <summary>
/// The game's entry to ads: starts the ad network and passes its events on. No ads once anything
/// is bought.
/// </summary>
public class AdvertismentController : IInitializable, IDisposable
{
    [Inject] private readonly IAdBehavior _adBehavior;
    [Inject] private readonly IContentService _contentService;

    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event Action<AdType> OnLoaded = adType => { };
    public event Action<AdType> OnShowed = adType => { };
    public event Action<AdType> OnClosed = adType => { };
    public event OnRewardRecievedDelegate OnRewardRecieved = (amount, tag) => { };

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Read on each call, so a purchase stops ads at once.
    /// </summary>
    public bool AdsDisabled => _contentService.IsPaidVersion || _contentService.IsUnlockAll;

    public static void DebugMessage(string message)
    {
        ("[Ads] " + message).LogEditor(Color.cyan);
    }

    public void Initialize()
    {
        // Handlers go on before Init, so events the network raises during Init are passed on.
        _adBehavior.OnLoaded += LoadedHandler;
        _adBehavior.OnShowed += ShowedHandler;
        _adBehavior.OnClosed += ClosedHandler;
        _adBehavior.OnRewardRecieved += RewardRecievedHandler;

        _adBehavior.Init();
        IsInitialized = true;
    }

    public void Dispose()
    {
        _adBehavior.OnLoaded -= LoadedHandler;
        _adBehavior.OnShowed -= ShowedHandler;
        _adBehavior.OnClosed -= ClosedHandler;
        _adBehavior.OnRewardRecieved -= RewardRecievedHandler;
    }

    public bool IsAvailable(AdType adType)
    {
        return !AdsDisabled && _adBehavior.IsAvailable(adType);
    }

    public bool Show(AdType adType, string tag = "")
    {
        if (AdsDisabled)
            return false;

        return _adBehavior.Show(adType, tag);
    }

    public bool ShowBanner(AdType adType)
    {
        // Banners go through Show with an empty tag.
        return Show(adType);
    }

    /// <summary>
    /// Not gated by AdsDisabled, so a banner shown before a purchase can still be hidden.
    /// </summary>
    public void Hide(AdType adType)
    {
        _adBehavior.Hide(adType);
    }

    private void LoadedHandler(AdType adType)
    {
        OnLoaded(adType);
    }

    private void ShowedHandler(AdType adType)
    {
        OnShowed(adType);
    }

    private void ClosedHandler(AdType adType)
    {
        OnClosed(adType);
    }

    private void RewardRecievedHandler(int amount, string tag)
    {
        DebugMessage($"Reward {amount}; tag: {tag}");
        OnRewardRecieved(amount, tag);
    }
}
