using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A window that must agree before it closes; the test gives the answer.</summary>
public class ConfirmingWindow : PopupScreenWindowWithCloseConfirmation
{
    public int Asked;
    public Action Agree, Refuse;

    public override void AskToClosePopup(Action onSuccess, Action onFailed)
    {
        Asked++;
        Agree = onSuccess;
        Refuse = onFailed;
    }
}

/// <summary>JOB 6: PopupManager shows popups the scene's PopupFactory makes from PopupsConfig, and closes them.</summary>
public class PopupManagerTests : EngineTest
{
    private readonly List<string> _events = new List<string>();

    public PopupManagerTests()
    {
        using (Prefabs.Building())
        {
            GameObject buy = new GameObject("PopupBuyFullVersion");
            buy.AddComponent<PopupBuyFullVersion>().Set("_formBuy", buy.Child("FormBuy")).Set("_formReward", buy.Child("FormReward"));
            Resources.Register("Popups/PopupBuyFullVersion", buy);

            // The id whose popup asks before closing (the rate popup) holds a window that asks.
            Resources.Register("Popups/PopupVoting", new GameObject("Confirming").AddComponent<ConfirmingWindow>().gameObject);
        }
    }

    private PopupManager Launch()
    {
        GameHost.Launch();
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

        popups.ShowPopup(PopupId.BuyFullVersion, () => _events.Add("onClose"), PopupPuppose.FigureBuy);
        PopupBuyFullVersion popup = Object.FindObjectOfType<PopupBuyFullVersion>();
        Assert.Same(popups.transform, popup.transform.parent);
        Assert.True(popup.transform.Find("FormBuy").gameObject.activeSelf);
        Assert.False(popup.transform.Find("FormReward").gameObject.activeSelf);
        Assert.True(popups.IsAnyPopupsOpened);
        Assert.Equal(new[] { "show BuyFullVersion" }, _events);
        Assert.Contains(AppMetrica.Instance.ReportedEvents, e => e.Message == "FullVersionPopup");
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, popup.transform.localScale.x, 3);

        popups.ClosePopup(() => _events.Add("callback"));
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.False(popup.IsShown);
        Assert.Equal("close BuyFullVersion", _events.Last());
        EngineLoop.Run(0.5f);
        Assert.True(popup == null);
        Assert.Equal(new[] { "show BuyFullVersion", "close BuyFullVersion", "hide BuyFullVersion", "onClose", "callback" }, _events);
    }

    [Fact]
    public void AWindowWithCloseConfirmationIsAskedOnceAtATimeAndClosesOnlyWhenItAgrees()
    {
        PopupManager popups = Launch();
        popups.ShowPopup(PopupId.BuyFullVersion, null, PopupPuppose.FigureBuy);
        popups.ShowPopup(PopupId.Vote);
        ConfirmingWindow window = Object.FindObjectOfType<ConfirmingWindow>();
        EngineLoop.Run(0.5f);

        popups.ClosePopup(() => _events.Add("callback"));
        popups.ClosePopup();
        Assert.Equal(1, window.Asked);
        window.Refuse();
        EngineLoop.Run(0.5f);
        Assert.True(window != null && window.IsShown);
        Assert.DoesNotContain("close Vote", _events);

        popups.ClosePopup(() => _events.Add("callback"));
        Assert.Equal(2, window.Asked);
        window.Agree();
        EngineLoop.Run(0.5f);
        Assert.True(window == null);
        Assert.Equal(new[] { "close Vote", "hide Vote", "callback" }, _events.Skip(2));
        Assert.True(popups.IsAnyPopupsOpened);
        Assert.NotNull(Object.FindObjectOfType<PopupBuyFullVersion>());
    }

    [Fact]
    public void AnIdMissingFromTheConfigShowsNothingAndASceneLoadDropsOpenPopupsWithoutEvents()
    {
        PopupManager popups = Launch();
        popups.ShowPopup(PopupId.Ticket);
        Assert.False(popups.IsAnyPopupsOpened);

        popups.ShowPopup(PopupId.BuyFullVersion, () => _events.Add("onClose"), PopupPuppose.FigureBuy);
        LoadLevel(LevelId.MainMenu);
        EngineLoop.Frame();
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.Null(Object.FindObjectOfType<PopupBuyFullVersion>());
        Assert.Equal(new[] { "show BuyFullVersion" }, _events);
    }
}
