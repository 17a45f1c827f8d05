/*
 * These tests drive the game's app-wide jobs through a simulated engine: play routing, sounds,
 * language switching, the back key, the rate, push and settings popups, and the parental gate.
 * Scenes are registered as builder callbacks, the game is launched and a level is loaded. Input is
 * then simulated and the engine loop is advanced by frames or seconds. Checks always come after
 * that advance, so Update- and animation-driven changes have landed. The constructor registers the
 * popup prefabs and three plain levels, and each test then builds its own MainMenu through Launch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Localization;
using ParentalControl;
using SoundsFramework;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValtaRix.Modules.Popup.Popups.Settings;
using ValtaRix.Modules.Popup.Popups.Voting;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>The app-wide jobs run through the game's own classes.</summary>
public class AppJobsTests : EngineTest
{
    /// <summary>
    /// Index equals value, so a question word maps back to its digit with Array.IndexOf; any word
    /// not listed maps to -1.
    /// </summary>
    private static readonly string[] Digits = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    /// <summary>
    /// xUnit builds a new instance for every test, so the prefabs and levels are registered again
    /// for each test before anything is launched.
    /// </summary>
    public AppJobsTests()
    {
        RegisterPopups();
        // These three are only reached as destinations, so they need nothing beyond the common
        // SceneContext.
        foreach (LevelId level in new[] { LevelId.Shop, LevelId.ChooseCharacter, LevelId.MinigameTransition })
            Level(level);
    }

    // ---------- scenes and prefabs, as the editor would hold them ----------

    /// <summary>A level scene: the common SceneContext plus what build puts in it.</summary>
    private static void Level(LevelId level, Action build = null)
    {
        // The callback runs on every load of the level, so each LoadLevel recreates its objects;
        // tests must re-find them after a reload.
        SceneManager.RegisterScene(level.ToString(), () =>
        {
            // The common context comes before build's objects so those objects are created in a
            // scene that already has its context.
            GameHost.SceneContext();
            build?.Invoke();
        });
    }

    /// <summary>Starts the game and goes to MainMenu (built by mainMenu) as LevelChanger does.</summary>
    private static void Launch(Action mainMenu = null)
    {
        // The host starts before MainMenu is registered and loaded; when mainMenu is null no
        // MainMenu builder is registered here.
        GameHost.Launch();
        if (mainMenu != null) Level(LevelId.MainMenu, mainMenu);
        LoadLevel(LevelId.MainMenu);
        // One frame lets the new scene's objects run their first update before the test acts on
        // them.
        EngineLoop.Frame();
    }

    /// <summary>
    /// Creates a root object, or a child of parent, with the given name and adds T to it; the names
    /// are what the tests' GameObject.Find paths such as "MusicButton/On" rely on.
    /// </summary>
    private static T Button<T>(string name, GameObject parent = null) where T : Component
    {
        GameObject go = parent == null ? new GameObject(name) : parent.Child(name);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns its argument so an inactive object can be made inline inside a builder chain.
    /// </summary>
    private static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The component's object must carry a tk2dUIItem, otherwise GetComponent yields null and the
    /// click throws; the frame afterwards lets handlers that act in Update run.
    /// </summary>
    private static void Click(Component button)
    {
        button.GetComponent<tk2dUIItem>().SimulateClick();
        EngineLoop.Frame();
    }

    /// <summary>
    /// Down in one frame and up in the next gives exactly one press, and releasing the key lets the
    /// next call count as a new press.
    /// </summary>
    private static void PressBack()
    {
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Yields null once no such object exists, which is how tests check that a popup was destroyed.
    /// </summary>
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Builds the three popup prefabs and registers them under the Resources paths the popup code
    /// loads. Each Set names a serialized field by string, so the names must match the component's
    /// fields.
    /// </summary>
    private static void RegisterPopups()
    {
        using (Prefabs.Building())
        {
            GameObject settings = new GameObject("PopupSettings");
            GameObject texts = settings.Child("Texts");
            // The settings test later checks each wired part: the BG sprite's alpha, the Music
            // button's scale, the text's alpha and which credits block is active.
            settings.AddComponent<PopupSettings>()
                .Set("mainBG", settings.Child("BG").AddComponent<tk2dSprite>())
                .Set("_authors4x3", settings.Child("Authors4x3").transform)
                .Set("_authors16x9", settings.Child("Authors16x9").transform)
                .Set("_buttons", new List<Transform> { Button<SwitchSoundGroupButton>("Music", settings).transform })
                .Set("_texts", new List<TextMeshPro> { texts.AddComponent<TextMeshPro>() });
            Resources.Register("Popups/PopupSettings", settings);

            // The Yes and No buttons are children so the push test can find them by type once the
            // popup is shown.
            GameObject push = new GameObject("PopupPushRequest");
            push.AddComponent<PopupPushRequest>();
            Button<PopupPushRequestYesButton>("Yes", push);
            Button<PopupPushNoButton>("No", push);
            Resources.Register("Popups/PopupPushRequest", push);

            GameObject vote = new GameObject("PopupVoting");
            List<tk2dUIItem> stars = new List<tk2dUIItem>();
            List<GameObject> filled = new List<GameObject>();
            // Stars are named from 1 while the lists are indexed from 0, so "Star5" is stars[4];
            // each Filled child is what a chosen rating lights up.
            for (int i = 0; i < 5; i++)
            {
                GameObject star = vote.Child("Star" + (i + 1));
                star.AddComponent<BoxCollider>();
                stars.Add(star.AddComponent<tk2dUIItem>());
                filled.Add(star.Child("Filled"));
            }
            GameObject frame = vote.Child("FeedbackFrame");
            GameObject input = frame.Child("Input");
            // Placeholder is the text shown while the field is empty; the feedback test checks
            // that it hides once text is typed.
            TextMeshProInput field = input.AddComponent<TextMeshProInput>()
                .Set("_inputField", input.Child("Text").AddComponent<TextMeshPro>())
                .Set("_emptyDisplayText", input.Child("Placeholder"));
            // Both send buttons start hidden; the feedback test expects the disabled one to be
            // shown after the switch to feedback, so the popup code drives their activation.
            GameObject sendOn = Hidden(frame.Child("SendEnabled"));
            sendOn.AddComponent<BoxCollider>();
            tk2dUIItem send = sendOn.AddComponent<tk2dUIItem>();
            // A click on the send button goes as a SendButtonPressed message to the popup's root
            // object rather than through an OnClick handler.
            send.sendMessageTarget = vote;
            send.SendMessageOnClickMethodName = "SendButtonPressed";
            // The star transforms double as the animated smiles, so one object is both the rating
            // button and its animation target.
            PopupVotingAnimation animation = vote.AddComponent<PopupVotingAnimation>()
                .Set("_smiles", stars.Select(s => s.transform).ToList())
                .Set("_rateHeaderTXT", vote.Child("RateHeader").transform)
                .Set("_feedbackHeaderTXT", vote.Child("FeedbackHeader").transform)
                .Set("_feedbackFrame", frame.transform)
                .Set("_sendButtonEnabled", sendOn.transform)
                .Set("_sendButtonDisabled", Hidden(frame.Child("SendDisabled")).transform);
            vote.AddComponent<PopupVoting>().Set("_popupAnim", animation).Set("input", field)
                .Set("filledStars", filled).Set("stars", stars);
            Resources.Register("Popups/PopupVoting", vote);
        }
    }

    // ---------- Play ----------

    [Fact]
    public void PlayGoesToTheShopForAOneCharacterCycleElseTheChooserAndToTheTransitionWhenOneJustCompleted()
    {
        Launch(() =>
        {
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            Button<ButtonPlay>("ButtonPlay");
        });
        // With nothing saved and no predefined round 0, the first round is generated: one free, three ad, one paid.
        CycleCharacterConfigHolder generated = ScriptableObject.CreateInstance<CycleCharacterConfigHolder>().Set("_predefinedCycles", new List<GameplayCycle>());
        // A fresh holder with no predefined cycles shows the generated first round: five configs
        // in all.
        Project.Inject(generated);
        Assert.Equal(5, generated.CurrentGameplayCycle.CycleCharactersConfig.Count);
        // This is the project's bound holder, not the one above; its list is changed in place
        // between taps, and every tap reads the current contents.
        List<CycleCharacterConfig> cycle = Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleCharactersConfig;
        LevelChanger levels = Resolve<LevelChanger>();
        // Taps the origin, where the orthographic camera at z -10 sees ButtonPlay. It waits up to
        // five seconds of engine time for the load and records the level reached. It then returns
        // to MainMenu so every tap starts from the same place.
        Func<LevelId> tapPlay = () =>
        {
            Tap(Camera.main, Vector3.zero);
            Assert.True(EngineLoop.RunUntil(() => !levels.IsLoading, 5f));
            LevelId reached = levels.CurrentLevel;
            LoadLevel(LevelId.MainMenu);
            EngineLoop.Frame();
            return reached;
        };

        // One character in the cycle leads to the Shop and makes it the selected character.
        Assert.Equal(new[] { CharacterID.Kompot }, cycle.Select(c => c.Character));
        Assert.Equal(LevelId.Shop, tapPlay());
        Assert.Equal(CharacterID.Kompot, GameSettings.Character);

        // Two characters lead to the chooser.
        cycle.Add(new CycleCharacterConfig(CharacterID.Lapa));
        Assert.Equal(LevelId.ChooseCharacter, tapPlay());

        // A character marked JustCompleted takes precedence and leads to the transition.
        cycle[1].State = CycleCharacterConfigState.JustCompleted;
        Assert.Equal(LevelId.MinigameTransition, tapPlay());
    }

    // ---------- Sounds ----------

    [Fact]
    public void SoundsPlayStopFadeAndEndAndASwitchedOffGroupStaysOffAfterAReload()
    {
        Launch(() =>
        {
            SwitchSoundGroupButton music = Button<SwitchSoundGroupButton>("MusicButton");
            music.Set("_groups", new List<SoundGroup> { SoundGroup.Music })
                .Set("_activatedSprite", new List<GameObject> { music.gameObject.Child("On") })
                .Set("_deactivatedSprite", new List<GameObject> { music.gameObject.Child("Off") });
        });
        SoundManager sounds = Resolve<SoundManager>();
        // Every clip here loads this one asset, so its length is how long a non-looping sound
        // plays.
        float clipLength = Resources.Load<AudioClip>("Sounds/blank").length;
        bool voiceEnded = false;

        sounds.PlayMusic("b_theme1");
        // Tagged "belt" and looping, so it outlives the voice and can be addressed by tag later.
        sounds.PlaySfx("s_conveer1", "belt", null, true);
        sounds.PlayVoice("v_d_badChoice1", "", () => voiceEnded = true);
        // An unknown key plays nothing: no clip is found and no pooled source is left behind.
        sounds.PlaySfx("no_such_sound");
        Assert.Null(sounds.GetClip("no_such_sound"));
        EngineLoop.Frame();
        Assert.True(sounds.IsPlayed("b_theme1") && sounds.IsPlayed("s_conveer1") && sounds.IsPlayed("v_d_badChoice1"));
        Assert.True(sounds.IsPlayedTag(SoundManager.MusicTag));

        // A clip that ends releases its pooled source and calls back; looping ones go on.
        EngineLoop.Run(clipLength + 0.1f);
        Assert.True(voiceEnded);
        Assert.False(sounds.IsPlayed("v_d_badChoice1"));
        Assert.Equal(2, sounds.GetComponentsInChildren<SoundItemPoolObject>().Length);

        // A volume change fades over its time.
        AudioSource belt = sounds.GetComponentsInChildren<SoundItemPoolObject>().Single(s => s.SoundKey == "s_conveer1").GetComponent<AudioSource>();
        // Fades the belt from full to 0.5 over one second; halfway through, a linear fade gives
        // 0.75, inside the checked range, and after 1.1 s it sits at 0.5.
        sounds.ChangeSoundVolume(SoundKeyType.tag, "belt", 0.5f, 1f);
        EngineLoop.Run(0.5f);
        Assert.InRange(belt.volume, 0.55f, 0.95f);
        EngineLoop.Run(0.6f);
        Assert.Equal(0.5f, belt.volume, 3);

        // A stop with a fade starts from the lowered level, not from full.
        sounds.StopSound(SoundKeyType.tag, "belt", 1f);
        // From 0.5 a one-second fade is about 0.45 after 0.1 s; a fade restarting from full would
        // give about 0.9, outside the range.
        EngineLoop.Run(0.1f);
        Assert.InRange(belt.volume, 0.3f, 0.5f);
        EngineLoop.Run(1f);
        Assert.False(sounds.IsPlayed("s_conveer1"));
        sounds.StopSound(SoundKeyType.key, "b_theme1");
        sounds.PlayVoice("v_d_badChoice2");
        EngineLoop.Frame();
        sounds.StopSoundGroup(SoundGroup.Voice);
        // Three frames give the group stop time to release its source, after which the pool holds
        // nothing.
        EngineLoop.RunFrames(3);
        Assert.Empty(sounds.GetComponentsInChildren<SoundItemPoolObject>());
        Assert.False(belt.isPlaying);

        // A sound stopped with a fade longer than the rest of its clip is released once, by the fade.
        sounds.PlayVoice("v_d_badChoice1");
        // Stopping 0.1 s before the clip ends means the clip finishes during the fade. The sfx
        // started 0.3 s later may get a reused pooled source, and it must still be playing after
        // the fade's full time has passed.
        EngineLoop.Run(clipLength - 0.1f);
        sounds.StopSound(SoundKeyType.key, "v_d_badChoice1", 1f);
        EngineLoop.Run(0.3f);
        sounds.PlaySfx("s_conveer1", "", null, true);
        EngineLoop.Run(1f);
        Assert.True(sounds.IsPlayed("s_conveer1"));

        // A level change releases the scene's sounds; music goes on.
        sounds.PlayMusic("b_theme1");
        sounds.PlaySfx("s_conveer1", "", null, true);
        // No frame is run here: the scene's sounds are released as part of the load itself.
        LoadLevel(LevelId.MainMenu);
        Assert.True(sounds.IsPlayed("b_theme1"));
        Assert.False(sounds.IsPlayed("s_conveer1"));

        // The music button switches the group off; it stays off after the prefs are read again.
        Click(Find<SwitchSoundGroupButton>());
        Assert.False(sounds.GetSoundGroupState(SoundGroup.Music));
        // -80 dB is the floor of a Unity audio mixer, so the music group is fully muted.
        Assert.True(sounds.MasterMixer.GetFloat("MusicVolume", out float musicDb) && musicDb <= -80f);
        Assert.False(GameObject.Find("MusicButton/On").activeSelf);
        // Quitting and reloading the prefs stand in for a restart. The reload rebuilds the button,
        // which must read the saved state and show Off.
        EngineLoop.Quit();
        PlayerPrefs.Reload();
        LoadLevel(LevelId.MainMenu);
        Assert.False(sounds.GetSoundGroupState(SoundGroup.Music));
        Assert.True(sounds.GetSoundGroupState(SoundGroup.Sfx));
        Assert.True(GameObject.Find("MusicButton/Off").activeSelf);
        Assert.False(GameObject.Find("MusicButton/On").activeSelf);
    }

    // ---------- Language ----------

    [Fact]
    public void TheLanguageButtonSwitchesTextsAndReloadsVoicesFromThatLanguagesFolder()
    {
        // The system language is set before launch, so the first language chosen is Russian.
        Application.SetSystemLanguage(SystemLanguage.Russian);
        Launch(() =>
        {
            LocalizationChangerButton english = Button<LocalizationChangerButton>("English");
            english.Set("_localizationCode", "en")
                .Set("_activeStateObjects", new List<GameObject> { english.gameObject.Child("Active") })
                .Set("_inativeStateObjects", new List<GameObject> { english.gameObject.Child("Inactive") });
        });
        ILocalizationController localization = Resolve<ILocalizationController>();
        SoundManager sounds = Resolve<SoundManager>();
        Assert.Equal("ru", localization.CurrentLanguageCode);
        Assert.Equal("Внимание", localization.GetText("Common.Allert.Attention"));
        sounds.PlayVoice("v_d_badChoice1");
        EngineLoop.Frame();
        // Voice clips are loaded from the current language's folder.
        Assert.Same(Resources.Load("Sounds/ru/blank"), sounds.GetClip("v_d_badChoice1"));
        Assert.False(GameObject.Find("English/Active").activeSelf);

        // The extra frame gives the language change time to reach the texts, the voices and the
        // button's state objects.
        Click(Find<LocalizationChangerButton>());
        EngineLoop.Frame();
        Assert.Equal("en", localization.CurrentLanguageCode);
        Assert.Equal("Attention", localization.GetText("Common.Allert.Attention"));
        Assert.Same(Resources.Load("Sounds/en/blank"), sounds.GetClip("v_d_badChoice1"));
        // The voice started before the switch is no longer reported as playing once voices are
        // reloaded.
        Assert.False(sounds.IsPlayed("v_d_badChoice1"));
        Assert.True(GameObject.Find("English/Active").activeSelf);
        Assert.False(GameObject.Find("English/Inactive").activeSelf);
    }

    // ---------- Back key ----------

    /// <summary>
    /// Scenes with their own back/close-app buttons carry BackButtonInstallerCustom instead of
    /// CommonInstaller (both would bind a controller and every press would be handled twice).
    /// </summary>
    private static void BackKeyLevel(LevelId level, string backButton, string closeAppButton)
    {
        // This scene gets its own SceneContext with the popup installer and the custom back
        // installer, and no GameHost.SceneContext. A null button name leaves that field unset.
        SceneManager.RegisterScene(level.ToString(), () =>
        {
            GameObject context = new GameObject("SceneContext");
            BackButtonInstallerCustom installer = context.AddComponent<BackButtonInstallerCustom>();
            if (backButton != null) installer.Set("_backButton", Button<tk2dUIItem>(backButton));
            if (closeAppButton != null) installer.Set("_closeAppButton", Button<tk2dUIItem>(closeAppButton));
            context.AddComponent<SceneContext>().Installers = new List<MonoInstaller> { context.AddComponent<CommonPopupInstaller>(), installer };
        });
    }

    [Fact]
    public void BackKeyClosesThePopupFirstThenClicksBackThenCloseAppAndNothingWhileALevelLoads()
    {
        // Launched directly, because MainMenu here must be the back-key scene and not one built by
        // Launch.
        GameHost.Launch();
        BackKeyLevel(LevelId.Shop, "HomeButton", null);
        BackKeyLevel(LevelId.MainMenu, null, "CloseAppButton");
        LoadLevel(LevelId.Shop);
        EngineLoop.Frame();
        PopupManager popups = Resolve<PopupManager>();
        int home = 0, closeApp = 0;
        // Counts clicks on the home button without giving it any other effect, so the scene stays
        // in the Shop.
        GameObject.Find("HomeButton").GetComponent<tk2dUIItem>().OnClick += () => home++;

        popups.ShowPopup(PopupId.Settings);
        EngineLoop.Run(1f);
        // The first press only closes the open popup and does not reach the home button.
        PressBack();
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.Equal(0, home);
        EngineLoop.Run(1f);
        // The popup reports closed at once, but its object is only gone after its closing
        // animation, within the second waited.
        Assert.Null(Find<PopupSettings>());

        PressBack();
        Assert.Equal(1, home);

        // Walking to the cash desk locks the back button in the shop.
        PlayerPrefs.SetInt("BackButtonLock", 1);
        PressBack();
        // With the lock pref set the press does nothing.
        Assert.Equal(1, home);

        LoadLevel(LevelId.MainMenu);
        EngineLoop.Frame();
        GameObject.Find("CloseAppButton").GetComponent<tk2dUIItem>().OnClick += () => closeApp++;
        PressBack();
        Assert.Equal(1, closeApp);

        // Starts a load without waiting, so the press that follows comes while the level is
        // loading; it is ignored, and the load still ends in the Shop.
        Resolve<LevelChanger>().StartLoadLevel(LevelId.Shop, false);
        PressBack();
        Assert.Equal(1, closeApp);
        Assert.Equal(LevelId.Shop, Resolve<LevelChanger>().CurrentLevel);
    }

    // ---------- Rate popup ----------

    private static void LaunchWithRateButton()
    {
        Launch(() => Button<PopupVotingOpenButton>("RateButton"));
    }

    /// <summary>
    /// Half a second covers the opening animation before the popup is used.
    /// </summary>
    private static PopupVoting OpenRatePopup()
    {
        Click(Find<PopupVotingOpenButton>());
        EngineLoop.Run(0.5f);
        PopupVoting popup = Find<PopupVoting>();
        Assert.NotNull(popup);
        return popup;
    }

    /// <summary>
    /// Finds the star by its 1-based child name.
    /// </summary>
    private static tk2dUIItem Star(PopupVoting popup, int stars) => popup.gameObject.transform.Find("Star" + stars).GetComponent<tk2dUIItem>();

    [Fact]
    public void ClosingUnratedAsksThroughTheSystemDialogAndHighStarsRateTheAppWhenOnline()
    {
        LaunchWithRateButton();
        PopupVoting popup = OpenRatePopup();
        PopupManager popups = Resolve<PopupManager>();

        // Backing out of an unrated popup asks for confirmation in a system dialog with No and
        // Yes; No keeps the popup open.
        PressBack();
        Assert.Equal(new[] { "No", "Yes" }, MNPopup.Current.ActionTitles);
        Assert.Equal("Close without rating the game?", MNPopup.Current.message);
        MNPopup.Current.PressAction("No");
        EngineLoop.Run(0.5f);
        Assert.True(popups.IsAnyPopupsOpened);

        // Offline, a high rating only tells that the connection is lost.
        Application.SetInternetReachability(NetworkReachability.NotReachable);
        Star(popup, 4).SimulateClick();
        Assert.Equal("No internet connection. Connect to the internet and try again.", MNPopup.Current.message);
        // Presses the dialog's first action.
        MNPopup.Current.PressAction(0);
        EngineLoop.Run(0.5f);
        Assert.Empty(Application.OpenedURLs);
        Assert.True(popups.IsAnyPopupsOpened);

        Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        // Online, five stars fill that star at once. Within a second the store page for this app's
        // identifier opens, the popup closes, and the rating request is marked done.
        Star(popup, 5).SimulateClick();
        Assert.True(GameObject.Find("Star5").transform.Find("Filled").gameObject.activeSelf);
        EngineLoop.Run(1f);
        Assert.Contains("market://details?id=" + Application.identifier, Application.OpenedURLs);
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.Null(Find<PopupVoting>());
        Assert.True(Resolve<VotePopupRequestChecker>().VoteRequestSuccess);

        OpenRatePopup();
        PressBack();
        // Here Yes confirms closing without a rating.
        MNPopup.Current.PressAction("Yes");
        EngineLoop.Run(0.5f);
        Assert.False(popups.IsAnyPopupsOpened);
    }

    [Fact]
    public void LowStarsSwitchToFeedbackWhereTypedTextEnablesSendAndSendOpensTheMail()
    {
        LaunchWithRateButton();
        PopupVoting popup = OpenRatePopup();
        // Two stars switch to feedback: after 1.2 s the feedback frame is at full scale, the rate
        // header is at zero, and no URL has been opened.
        Star(popup, 2).SimulateClick();
        EngineLoop.Run(1.2f);
        Assert.Equal(Vector3.one, GameObject.Find("FeedbackFrame").transform.localScale);
        Assert.Equal(Vector3.zero, GameObject.Find("RateHeader").transform.localScale);
        Assert.True(popup.transform.Find("FeedbackFrame/SendDisabled").gameObject.activeSelf);
        Assert.Empty(Application.OpenedURLs);

        // Clicking the field opens the on-screen keyboard; the text assigned to it reaches the
        // field on the next frame.
        Click(Find<TextMeshProInput>());
        TouchScreenKeyboard.Last.text = "the cat is stuck";
        EngineLoop.Frame();
        Assert.Equal("the cat is stuck", GameObject.Find("Text").GetComponent<TextMeshPro>().text);
        Assert.False(popup.transform.Find("FeedbackFrame/Input/Placeholder").gameObject.activeSelf);
        Assert.False(popup.transform.Find("FeedbackFrame/SendDisabled").gameObject.activeSelf);

        Click(GameObject.Find("SendEnabled").transform);
        EngineLoop.Run(1f);
        // The mail link is unescaped before the body is checked, and the typed text must be
        // followed by a newline.
        Assert.Single(Application.OpenedURLs, url => url.StartsWith("mailto:support@studio.example?subject=")
            && Uri.UnescapeDataString(url).Contains("body=the cat is stuck\n"));
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.True(Resolve<VotePopupRequestChecker>().VoteRequestSuccess);
    }

    // ---------- Push popup ----------

    [Fact]
    public void PushPopupYesAsksForPermissionAndNoOnlyReports()
    {
        Launch();
        PopupManager popups = Resolve<PopupManager>();
        int closed = 0;
        // Counts the analytics events named PushPopup that carry the given answer as a parameter
        // key.
        Func<string, int> pushReports = answer => AppMetrica.Instance.ReportedEvents.Count(e => e.Message == "PushPopup" && e.Parameters.ContainsKey(answer));

        // The third argument is called when the popup closes, so closed counts closings.
        popups.ShowPopup(PopupId.Push, null, new Action(() => closed++));
        EngineLoop.Run(0.5f);
        Click(Find<PopupPushRequestYesButton>());
        Assert.True(OneSignal.IsPromptShown);
        // Granting the system prompt closes the popup, reports "yes", marks the request done and
        // reports the granted permission.
        OneSignal.AnswerPrompt(true);
        EngineLoop.Run(0.5f);
        Assert.Equal(1, closed);
        Assert.Equal(1, pushReports("yes"));
        Assert.True(Resolve<PushRequestPopupRequestChecker>().PushRequestSuccess);
        Assert.Contains(AppMetrica.Instance.ReportedEvents, e => e.Message == "Pushes" && e.Parameters.ContainsKey("permission_granted"));

        popups.ShowPopup(PopupId.Push, null, new Action(() => closed++));
        EngineLoop.Run(0.5f);
        // No skips the system prompt: it only closes the popup and reports "no" once.
        Click(Find<PopupPushNoButton>());
        EngineLoop.Run(0.5f);
        Assert.Equal(2, closed);
        Assert.Equal(1, pushReports("no"));
        Assert.Null(Find<PopupPushRequest>());
    }

    // ---------- Settings popup ----------

    [Fact]
    public void SettingsPopupShowsTheCreditsForTheAspectRatioAndHides()
    {
        // 1024 by 768 is a 4:3 screen, so only the 4:3 credits should be active.
        Screen.SetResolution(1024, 768, true);
        Launch(() => Button<OpenPopupRate>("SettingsButton").Set("_popupType", PopupId.Settings));
        Click(Find<OpenPopupRate>());
        // After 0.8 s the open animation has brought the background, the button and the text to
        // full.
        EngineLoop.Run(0.8f);
        PopupSettings popup = Find<PopupSettings>();
        Assert.Equal(1f, popup.transform.Find("BG").GetComponent<tk2dSprite>().color.a);
        Assert.Equal(Vector3.one, popup.transform.Find("Music").localScale);
        Assert.Equal(1f, popup.transform.Find("Texts").GetComponent<TextMeshPro>().alpha);
        Assert.Equal(new[] { "Authors4x3" }, new[] { "Authors4x3", "Authors16x9" }.Where(n => popup.transform.Find(n).gameObject.activeSelf));

        Resolve<PopupManager>().ClosePopup();
        // The popup object still exists 0.7 s after closing and is gone by 1 s, so its hide
        // animation ends in between.
        EngineLoop.Run(0.7f);
        Assert.NotNull(Find<PopupSettings>());
        EngineLoop.Run(0.3f);
        Assert.Null(Find<PopupSettings>());
    }

    // ---------- Parental gate ----------

    [Fact]
    public void ParentalGateUnlocksContinueOnlyForTheAskedOrderEachTimeAndAsksAgainAfterAWrongOne()
    {
        Launch(() =>
        {
            GameObject gate = new GameObject("ParentalGate");
            // Ten digit buttons, each holding its own value and named for it.
            for (int i = 0; i < 10; i++)
                Button<NumericParentalControlButton>("Digit" + i, gate).Set("_number", i)
                    .Set("_unpickedObjects", new List<GameObject>()).Set("_pickedObjects", new List<GameObject>());
            gate.AddComponent<ParentalControlQuestionLabel>().Set("_label", gate.Child("Question").AddComponent<TextMeshPro>());
            ParentalControlTransitionButton next = Button<ParentalControlTransitionButton>("Continue", gate);
            next.Set("_unlockedObjects", new List<GameObject> { next.gameObject.Child("Unlocked") })
                .Set("_lockedObjects", new List<GameObject> { next.gameObject.Child("Locked") });
        });
        TextMeshPro question = GameObject.Find("Question").GetComponent<TextMeshPro>();
        Collider next = GameObject.Find("Continue").GetComponent<Collider>();
        // Turns the question text back into digits; an unknown word gives -1.
        Func<int[]> asked = () => question.text.Split(", ").Select(w => Array.IndexOf(Digits, w)).ToArray();
        Action<IEnumerable<int>> pick = digits =>
        {
            foreach (int digit in digits) Click(GameObject.Find("Digit" + digit).transform);
        };
        // A guarded transition shows the gate and waits for the continue button.
        bool gateShown = false, passed = false;
        // The guarded transition shows the gate and holds the passed callback back until Continue
        // is pressed.
        Resolve<IParentalControl>().ControlTransition(() => passed = true, () => gateShown = true);
        Assert.True(gateShown);
        Assert.False(passed);
        Assert.False(next.enabled);
        Assert.True(GameObject.Find("ParentalGate/Continue/Locked").activeSelf);

        int[] first = asked();
        // The question names three distinct, known digits.
        Assert.Equal(3, first.Distinct().Count(d => d >= 0));
        // Reversing three distinct digits always changes the order, since the first and last
        // differ, so this pick is wrong. After a wrong pick the continue button stays locked, the
        // label still shows the control's question, and every digit is enabled again.
        pick(first.Reverse());
        Assert.False(next.enabled);
        Assert.Equal(Resolve<NumericParentalControl>().Question, question.text);
        Assert.True(Enumerable.Range(0, 10).All(d => GameObject.Find("Digit" + d).GetComponent<Collider>().enabled));

        // The right order unlocks Continue and disables every digit.
        pick(asked());
        Assert.True(next.enabled);
        Assert.True(GameObject.Find("ParentalGate/Continue/Unlocked").activeSelf);
        Assert.False(GameObject.Find("ParentalGate/Continue/Locked").activeSelf);
        Assert.True(Enumerable.Range(0, 10).All(d => !GameObject.Find("Digit" + d).GetComponent<Collider>().enabled));
        Click(next.transform);
        Assert.True(passed);

        // The gate met again (same project-wide control) needs all three digits once more.
        LoadLevel(LevelId.MainMenu);
        EngineLoop.Frame();
        question = GameObject.Find("Question").GetComponent<TextMeshPro>();
        next = GameObject.Find("Continue").GetComponent<Collider>();
        int[] again = asked();
        // After the reload the new scene's gate still needs all three digits; one correct pick
        // leaves Continue locked.
        pick(again.Take(1));
        Assert.False(next.enabled);
        pick(again.Skip(1));
        Assert.True(next.enabled);
    }
}
