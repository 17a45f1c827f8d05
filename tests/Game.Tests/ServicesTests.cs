/*
 * Boots the full game through GameHost and checks the platform services end to end: the EU consent
 * flow and its stored answer across a simulated restart, the banner and full-screen ads with
 * muting and rewards, billing purchases and their listeners, the session timer and its reports,
 * the TextMeshPro input field's keyboard handling, and native system dialogs. Launch and Quit are
 * the shared lifecycle helpers; Quit keeps only the PlayerPrefs file, so a second Launch sees what
 * the first session saved. Reported and Find read back metrics events and scene components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Advertisment;
using AppodealAds.Unity.Api;
using GooglePlayBilling;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Consent, ads, purchases, session time, the text field and system dialogs.</summary>
public class ServicesTests : EngineTest
{
    /// <summary>Starts the game and goes to a MainMenu holding what build puts in it.</summary>
    private static void Launch(Action build = null)
    {
        // Registers a congratulation popup prefab, which the purchase tests expect to appear, then
        // loads a MainMenu scene that runs build after the scene context and steps one more frame.
        GameHost.Launch();
        using (Prefabs.Building())
            Resources.Register("Popups/Popupcongratulation", new GameObject("Popupcongratulation").AddComponent<Popupcongratulation>().gameObject);
        SceneManager.RegisterScene(LevelId.MainMenu.ToString(), () =>
        {
            GameHost.SceneContext();
            build?.Invoke();
        });
        LoadLevel(LevelId.MainMenu);
        EngineLoop.Frame();
    }

    /// <summary>The app is quit and started afresh; only the saved PlayerPrefs are left.</summary>
    private static void Quit()
    {
        // The prefs file is read before EngineLoop.Reset and written back after it, so only
        // PlayerPrefs survive the restart; Reload makes them visible again.
        EngineLoop.Quit();
        string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        string saved = File.ReadAllText(path);
        EngineLoop.Reset();
        File.WriteAllText(path, saved);
        PlayerPrefs.Reload();
    }

    /// <summary>
    /// All metrics events reported so far whose message equals name, in reporting order.
    /// </summary>
    private static List<AppMetrica.ReportedEvent> Reported(string name) => AppMetrica.Instance.ReportedEvents.Where(e => e.Message == name).ToList();

    /// <summary>
    /// The first component of type T, limited to the object called name when one is given; First
    /// throws when nothing matches.
    /// </summary>
    private static T Find<T>(string name = null) where T : Component =>
        Object.FindObjectsOfType<T>().First(c => name == null || c.gameObject.name == name);

    // ---------- Consent (the launch outside the EU is in StartTests) ----------

    [Fact]
    public void InTheEuConsentIsAskedAndAnAnswerIsStoredRaisedAdsStartMainMenuFollowsAndTheNextLaunchDoesNotAsk()
    {
        // A German region puts the launch inside the EU, which makes the game ask for consent
        // before starting ads.
        PreciseLocale.SetRegion("DE");
        GameHost.Launch();
        IAskForConsent consent = Resolve<IAskForConsent>();
        List<bool> answers = new List<bool>();
        consent.OnConsentAnswer += answers.Add;
        Assert.False(consent.ConsentExists);
        // Six seconds in, the consent popup is open, the game is held on Logo and Appodeal is not
        // yet initialized.
        EngineLoop.Run(6f);
        Assert.True(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.Equal(LevelId.Logo, Resolve<LevelChanger>().CurrentLevel);
        Assert.False(Appodeal.IsInitialized);

        AppodealConsentPopupManager popup = Object.FindObjectOfType<AppodealConsentPopupManager>();
        popup.DisagreeButtonClick();
        // Disagreeing hides the start and agree pages and shows only the disagree page.
        Assert.Equal(new[] { false, false, true }, new[] { "StartPage", "AgreePage", "DisagreePage" }.Select(p => popup.transform.Find(p).gameObject.activeSelf));
        // Closing the popup delivers a single false answer, stores it and only then initializes
        // Appodeal, without consent.
        popup.ClosePopup();
        Assert.Equal(new[] { false }, answers);
        Assert.True(consent.ConsentExists);
        Assert.False(consent.ConsentResult);
        Assert.True(Appodeal.IsInitialized);
        Assert.False(Appodeal.HasConsent);
        float answered = Time.time;
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu, 3f));
        // MainMenu follows the answer within 1 to 1.5 s.
        Assert.InRange(Time.time - answered, 1f, 1.5f);

        Quit();
        PreciseLocale.SetRegion("DE");
        GameHost.Launch();
        // On the second launch the stored answer is found at once, so Appodeal starts without a
        // popup and MainMenu arrives by about 5.5 s.
        Assert.True(Resolve<IAskForConsent>().ConsentExists);
        Assert.True(Appodeal.IsInitialized);
        Assert.False(Appodeal.HasConsent);
        EngineLoop.Run(4.5f);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu, 1f));
    }

    // ---------- Ads ----------

    [Fact]
    public void TheBannerShowsTillSomethingIsBoughtAndFullScreenAdsMuteTheGameAndPayTheirTag()
    {
        // A US region skips the consent popup, so ads and the banner start with the launch.
        PreciseLocale.SetRegion("US");
        Launch(() => new GameObject("BannerInit").AddComponent<BannerInit>());
        Assert.True(Appodeal.IsBannerShown);

        AdvertismentController ads = Resolve<AdvertismentController>();
        Assert.True(ads.IsAvailable(AdType.Banner_top));
        List<string> seen = new List<string>();
        // Each handler records AudioListener.volume as it fires, proving the game is muted while a
        // full-screen ad shows and unmuted after it.
        ads.OnShowed += t => seen.Add("showed " + t + " " + AudioListener.volume);
        ads.OnClosed += t => seen.Add("closed " + t + " " + AudioListener.volume);
        ads.OnRewardRecieved += (amount, tag) => seen.Add("reward " + amount + " " + tag);

        Assert.True(ads.Show(AdType.Interstitial));
        Assert.Equal(0f, AudioListener.volume);
        Appodeal.FinishShownAd();
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(ads.Show(AdType.Rewarded, "Common.UnlockCharacter"));
        Assert.Equal(0f, AudioListener.volume);
        // The network pays 2.9, which the reward event delivers as 2 with the tag given to Show,
        // and before the closed event.
        Appodeal.FinishShownAd(true, 2.9);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(new[] { "showed Interstitial 0", "closed Interstitial 1", "showed Rewarded 0", "reward 2 Common.UnlockCharacter", "closed Rewarded 1" }, seen);

        // Buying full_version hides the banner and makes Show refuse an interstitial.
        BillingClient.TestPurchase("full_version");
        Assert.False(Appodeal.IsBannerShown);
        Assert.False(ads.Show(AdType.Interstitial));
    }

    // ---------- Purchases ----------

    [Fact]
    public void ABoughtFullVersionReachesEveryListenerAndDisablesAds()
    {
        Launch();
        List<string> seen = new List<string>();
        Resolve<InAppController>().OnPurchaseSuccesses += p => seen.Add("bought " + p);
        Resolve<IContentService>().OnUnlockAll += () => seen.Add("unlock all");

        BillingClient.TestPurchase("full_version");
        // Sorted because the test does not fix the order in which the two listeners run.
        Assert.Equal(new[] { "bought FullVersion", "unlock all" }, seen.OrderBy(s => s));
        Assert.True(Resolve<InAppDictionary>().GetObject(InAppProduct.FullVersion).IsPurchased.Value);
        Assert.True(Resolve<AdvertismentController>().AdsDisabled);
        // The full-version purchase itself reports UselessPlayer once.
        Assert.Single(Reported("UselessPlayer"));
    }

    [Fact]
    public void AnOwnedPurchaseIsFoundOnConnectionCongratulatedOnceAndEachProductRaisesOnce()
    {
        // Bought before launch, so the purchase is already owned when billing connects.
        BillingClient.TestPurchase("shelves");
        Launch(() =>
        {
            new GameObject("InAppInspector").AddComponent<InAppInspector>();
            new GameObject("BannerInit").AddComponent<BannerInit>();
        });
        Assert.True(Resolve<InAppDictionary>().GetObject(InAppProduct.Shelves).IsPurchased.Value);
        Assert.NotNull(Object.FindObjectOfType<Popupcongratulation>());
        // The owned purchase marks Shelves bought, opens the congratulation popup and keeps
        // BannerInit from showing the banner.
        Assert.False(Appodeal.IsBannerShown);

        LoadLevel(LevelId.MainMenu);
        EngineLoop.RunFrames(2);
        // After a reload the congratulation is not shown again.
        Assert.Null(Object.FindObjectOfType<Popupcongratulation>());

        int raised = 0;
        Resolve<InAppController>().OnPurchaseSuccesses += p => raised++;
        BillingClient.TestPurchase("shelves");
        BillingClient.TestPurchase("coins");
        // Shelves is already owned and coins raises nothing, while full_version raises exactly one
        // success.
        Assert.Equal(0, raised);
        BillingClient.TestPurchase("full_version");
        Assert.Equal(1, raised);
    }

    // ---------- Session time ----------

    [Fact]
    public void PlayTimeIsCountedHalfAnHourIsReportedOnceAndAPausedSessionAtTheNextLaunch()
    {
        Launch();
        AppTimeCounterService timer = Resolve<AppTimeCounterService>();
        // 29 frames of 60 s make 1740 s, under the half hour; the 61 s frame brings it to 1801 s
        // and the report is expected within the next 100 frames.
        for (int i = 0; i < 29; i++) EngineLoop.Frame(60f);
        Assert.Empty(Reported("UselessPlayer"));
        EngineLoop.Frame(61f);
        EngineLoop.RunFrames(100);
        Assert.Single(Reported("UselessPlayer"));
        // 1801 s plus the time of those 100 short frames, hence the 1801 to 1805 window.
        Assert.InRange(timer.CurrentSessionTimer, 1801f, 1805f);
        // In the first session the total equals the current session to one decimal.
        Assert.Equal(timer.CurrentSessionTimer, timer.TotalSessionTimer, 1);

        // Pausing stores the current session as the last one, yet no Session event is reported
        // while the app lives.
        EngineLoop.Pause(true);
        Assert.Equal(timer.CurrentSessionTimer, timer.LastSessionTimer);
        EngineLoop.Pause(false);
        Assert.Empty(Reported("Session"));

        Quit();
        Launch();
        // The paused session of about 1801 s is reported at the next launch in the "30+" length
        // bucket, and UselessPlayer is not repeated.
        Assert.Equal("30+", Reported("Session").Single().Parameters["length"]);
        Assert.Empty(Reported("UselessPlayer"));
    }

    // ---------- Text field ----------

    private static TextMeshProInput Field(string name)
    {
        // A field whose Text child shows the typed string and whose Placeholder child shows while
        // the text is empty.
        GameObject field = new GameObject(name);
        return field.AddComponent<TextMeshProInput>()
            .Set("_inputField", field.Child("Text").AddComponent<TextMeshPro>())
            .Set("_emptyDisplayText", field.Child("Placeholder"));
    }

    private static string Shown(TextMeshProInput field) => field.transform.Find("Text").GetComponent<TextMeshPro>().text;

    private static bool Placeholder(TextMeshProInput field) => field.transform.Find("Placeholder").gameObject.activeSelf;

    [Fact]
    public void TypedTextShowsInTheFieldHidesThePlaceholderAndIsRaised()
    {
        Launch(() => Field("Name"));
        TextMeshProInput field = Find<TextMeshProInput>();
        List<string> changes = new List<string>();
        field.OnTextChanged += changes.Add;

        // Clicking the field opens a keyboard; its text is copied into the field on the following
        // frame.
        field.GetComponent<tk2dUIItem>().SimulateClick();
        EngineLoop.Frame();
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.Last;
        keyboard.text = "Kitty";
        EngineLoop.Frame();
        Assert.Equal("Kitty", Shown(field));
        Assert.False(Placeholder(field));
        keyboard.text = "";
        EngineLoop.Frame();
        Assert.True(Placeholder(field));
        // Each change is raised once, including the change back to empty, which shows the
        // placeholder again.
        Assert.Equal(new[] { "Kitty", "" }, changes);
    }

    [Fact]
    public void AFieldLosesTheKeyboardToAnotherFieldOrWhenTheKeyboardCloses()
    {
        Launch(() => { Field("First"); Field("Second"); });
        TextMeshProInput first = Find<TextMeshProInput>("First"), second = Find<TextMeshProInput>("Second");
        List<string> focus = new List<string>();
        first.OnFocusDisable += () => focus.Add("first off");
        second.OnFocusDisable += () => focus.Add("second off");

        first.GetComponent<tk2dUIItem>().SimulateClick();
        TouchScreenKeyboard.Last.text = "one";
        EngineLoop.Frame();
        TouchScreenKeyboard firstKeyboard = TouchScreenKeyboard.Last;
        // Clicking the second field closes the first field's keyboard and raises only the first
        // field's focus loss.
        second.GetComponent<tk2dUIItem>().SimulateClick();
        Assert.False(firstKeyboard.active);
        Assert.Equal(new[] { "first off" }, focus);
        TouchScreenKeyboard.Last.text = "two";
        EngineLoop.Frame();
        Assert.Equal(new[] { "one", "two" }, new[] { Shown(first), Shown(second) });

        // A keyboard that reports Done drops the second field's focus, so text typed afterwards is
        // ignored.
        TouchScreenKeyboard.Last.status = TouchScreenKeyboard.Status.Done;
        EngineLoop.Frame();
        Assert.Equal(new[] { "first off", "second off" }, focus);
        TouchScreenKeyboard.Last.text = "late";
        EngineLoop.Frame();
        Assert.Equal("two", Shown(second));

        // Reopening the first field starts its keyboard with that field's current text.
        first.GetComponent<tk2dUIItem>().SimulateClick();
        Assert.Equal("one", TouchScreenKeyboard.Last.text);
    }

    // ---------- System dialog ----------

    [Fact]
    public void ASystemDialogShowsItsButtonsAndRunsOnlyThePressedOne()
    {
        Launch();
        ISystemDialogService dialogs = Resolve<ISystemDialogService>();
        List<string> pressed = new List<string>();
        // Three buttons that each record their title, plus a dismiss action that records
        // "dismissed".
        dialogs.Show(new MobileSystemDialog("Title", "Body",
            new[] { "A", "B", "C" }.Select(t => new MobileSystemDialogButton(t, () => pressed.Add(t))).ToList(), () => pressed.Add("dismissed")));
        Assert.Equal(new[] { "Title", "Body" }, new[] { MNPopup.Current.title, MNPopup.Current.message });
        Assert.Equal(new[] { "A", "B", "C" }, MNPopup.Current.ActionTitles);
        MNPopup.Current.PressAction("B");
        Assert.Equal(new[] { "B" }, pressed);
        // Pressing B runs only B's action and closes the native popup.
        Assert.Null(MNPopup.Current);

        dialogs.Show(new MobileSystemDialog("Title", "Body", new List<MobileSystemDialogButton> { new MobileSystemDialogButton("Ok") }, () => pressed.Add("dismissed")));
        // A button made without an action does nothing when pressed, and only the dismissed dialog
        // runs its dismiss action.
        MNPopup.Current.PressAction("Ok");
        dialogs.Show(new MobileSystemDialog("Title", "Body", new List<MobileSystemDialogButton> { new MobileSystemDialogButton("Ok") }, () => pressed.Add("dismissed")));
        MNPopup.Current.Dismiss();
        Assert.Equal(new[] { "B", "dismissed" }, pressed);

        // The game's own use: offline, the lost-connection message's one button runs the fail action.
        Application.SetInternetReachability(NetworkReachability.NotReachable);
        // With no connection, CheckConnection shows a one-button lost-connection message instead
        // of running the online action.
        Resolve<IInternetConnection>().CheckConnection(() => pressed.Add("online"), () => pressed.Add("offline"), LostInternetMessage.buy);
        Assert.Single(MNPopup.Current.ActionTitles);
        // Pressing that only button runs the fail action.
        MNPopup.Current.PressAction(0);
        Assert.Equal(new[] { "B", "dismissed", "offline" }, pressed);
    }
}
