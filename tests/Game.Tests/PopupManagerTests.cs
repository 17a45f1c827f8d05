/*
 * The constructor registers two popup prefabs under their Resources paths, and Launch boots the
 * game into MainMenu and hooks the manager's show, close and hide events onto the shared _events
 * list. Each test then opens popups by id, directly or through a button, drives time with
 * EngineLoop, and asserts parenting, form state, taps and the exact order of events and callbacks.
 * Events fired during launch are never recorded, because the handlers are attached only after the
 * level loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>PopupManager shows popups the scene's PopupFactory makes from PopupsConfig, and closes them.</summary>
public class PopupManagerTests : EngineTest
{
    /// <summary>
    /// Collects events and callbacks in the order they fire, so a test can assert the whole
    /// sequence in one comparison.
    /// </summary>
    private readonly List<string> _events = new List<string>();

    public PopupManagerTests()
    {
        // Objects made inside this scope serve as prefabs registered under Popups/ paths, not as
        // scene objects.
        using (Prefabs.Building())
        {
            GameObject buy = new GameObject("PopupBuyFullVersion");
            buy.AddComponent<PopupBuyFullVersion>().Set("_formBuy", buy.Child("FormBuy")).Set("_formReward", buy.Child("FormReward"));
            Resources.Register("Popups/PopupBuyFullVersion", buy);

            GameObject congratulation = new GameObject("Popupcongratulation");
            GameObject close = congratulation.Child("CloseButton");
            // The close button is placed off the popup's origin, so a tap on its position lands on
            // it and not on the popup body.
            close.transform.localPosition = new Vector3(2, 1, 1);
            close.AddComponent<PopupCloseButton>();
            congratulation.AddComponent<Popupcongratulation>().Set("_closeButton", close.transform);
            Resources.Register("Popups/Popupcongratulation", congratulation);
        }
    }

    /// <summary>
    /// Optionally replaces the MainMenu scene with one that runs mainMenu after the scene context,
    /// loads MainMenu and only then subscribes to the manager's events.
    /// </summary>
    private PopupManager Launch(Action mainMenu = null)
    {
        GameHost.Launch();
        if (mainMenu != null)
            SceneManager.RegisterScene(LevelId.MainMenu.ToString(), () =>
            {
                GameHost.SceneContext();
                mainMenu();
            });
        LoadLevel(LevelId.MainMenu);
        PopupManager popups = Resolve<PopupManager>();
        popups.OnPopupShow += id => _events.Add("show " + id);
        popups.OnPopupClose += id => _events.Add("close " + id);
        popups.OnPopupHide += id => _events.Add("hide " + id);
        return popups;
    }

    [Fact]
    public void APopupIsMadeWithItsArgumentsShownThenClosedHiddenAndDestroyedWithEventsAndCallbacks()
    {
        PopupManager popups = Launch();

        // FigureBuy is expected to activate FormBuy and leave FormReward off, and to report the
        // FullVersionPopup metrics event.
        popups.ShowPopup(PopupId.BuyFullVersion, () => _events.Add("onClose"), PopupPuppose.FigureBuy);
        PopupBuyFullVersion popup = Object.FindObjectOfType<PopupBuyFullVersion>();
        Assert.Same(popups.transform, popup.transform.parent);
        Assert.True(popup.transform.Find("FormBuy").gameObject.activeSelf);
        Assert.False(popup.transform.Find("FormReward").gameObject.activeSelf);
        Assert.True(popups.IsAnyPopupsOpened);
        Assert.Equal(new[] { "show BuyFullVersion" }, _events);
        Assert.Contains(AppMetrica.Instance.ReportedEvents, e => e.Message == "FullVersionPopup");
        EngineLoop.Run(0.5f);
        // After half a second the popup has scaled up to 1.
        Assert.Equal(1f, popup.transform.localScale.x, 3);

        // ClosePopup clears IsAnyPopupsOpened and raises close at once; hide, the onClose passed
        // to ShowPopup and this callback follow only after the closing animation.
        popups.ClosePopup(() => _events.Add("callback"));
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.False(popup.IsShown);
        Assert.Equal("close BuyFullVersion", _events.Last());
        EngineLoop.Run(0.5f);
        // Unity's overloaded == turns true once the popup object is destroyed.
        Assert.True(popup == null);
        Assert.Equal(new[] { "show BuyFullVersion", "close BuyFullVersion", "hide BuyFullVersion", "onClose", "callback" }, _events);
    }

    [Fact]
    public void AnOpenButtonShowsItsPopupWhoseCloseButtonGrowsInAndClosesItWhenTapped()
    {
        // A main menu holding a button set to open the PurchaseCongratulation popup.
        PopupManager popups = Launch(() => new GameObject("CongratulationButton").AddComponent<OpenPopupRate>().Set("_popupType", PopupId.PurchaseCongratulation));
        Camera camera = popups.PopupCamera.Camera;
        // A tk2dUICamera on the popup camera lets the simulated taps reach the close button.
        camera.gameObject.AddComponent<tk2dUICamera>();
        Object.FindObjectOfType<OpenPopupRate>().SimulateClick();
        Transform close = Object.FindObjectOfType<PopupCloseButton>().transform;

        EngineLoop.Run(1f);
        // One second after opening the close button is still at scale zero, so the tap just below
        // must not close the popup.
        Assert.Equal(Vector3.zero, close.localScale);
        Tap(camera, close.position);
        Assert.True(popups.IsAnyPopupsOpened);

        EngineLoop.Run(3.2f);
        // By 4.2 s the button has grown to full size, and now a tap on it closes the popup.
        Assert.Equal(Vector3.one, close.localScale);
        Tap(camera, close.position);
        Assert.False(popups.IsAnyPopupsOpened);
        EngineLoop.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<Popupcongratulation>());
        Assert.Equal(new[] { "show PurchaseCongratulation", "close PurchaseCongratulation", "hide PurchaseCongratulation" }, _events);
    }

    [Fact]
    public void AnIdMissingFromTheConfigShowsNothingAndASceneLoadDropsOpenPopupsWithoutEvents()
    {
        PopupManager popups = Launch();
        // Ticket is not in PopupsConfig, so nothing opens and no event is recorded.
        popups.ShowPopup(PopupId.Ticket);
        Assert.False(popups.IsAnyPopupsOpened);

        popups.ShowPopup(PopupId.BuyFullVersion, () => _events.Add("onClose"), PopupPuppose.FigureBuy);
        // Reloading MainMenu destroys the open popup and clears the open state, and neither close
        // nor hide is raised for it.
        LoadLevel(LevelId.MainMenu);
        EngineLoop.Frame();
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.Null(Object.FindObjectOfType<PopupBuyFullVersion>());
        Assert.Equal(new[] { "show BuyFullVersion" }, _events);
    }
}
