/*
 * Launches the host in the US region and follows the logo scene by elapsed time. Consent already
 * exists at start. At about 2.25 seconds the first logo is half faded and the second is hidden,
 * and a second later the first is gone and the second is fully shown. MainMenu finishes loading
 * between 5 and 5.5 seconds.
 */
using System.Linq;
using Advertisment;
using UnityEngine;
using Xunit;

/// <summary>The project context starts, the logos fade, consent is decided, MainMenu loads (the EU launch is in ServicesTests).</summary>
public class StartTests : EngineTest
{
    private static tk2dSprite[] Logos() => Object.FindObjectOfType<LogoLoadMainMenu>().GetComponentsInChildren<tk2dSprite>();

    [Fact]
    public void OutsideTheEuTheLogosFadeAndMainMenuLoadsAtFiveSeconds()
    {
        PreciseLocale.SetRegion("US");
        GameHost.Launch();
        LevelChanger levelChanger = Resolve<LevelChanger>();
        Assert.True(Resolve<IAskForConsent>().ConsentExists);

        EngineLoop.Run(2.25f);
        // Logos come back in child order, so index 0 is the logo that fades out first.
        Assert.InRange(Logos()[0].color.a, 0.4f, 0.6f);
        Assert.Equal(0f, Logos()[1].color.a);
        EngineLoop.Run(1f);
        Assert.Equal(new[] { 0f, 1f }, Logos().Select(s => s.color.a));
        Assert.Equal(LevelId.Logo, levelChanger.CurrentLevel);

        Assert.True(EngineLoop.RunUntil(() => levelChanger.CurrentLevel == LevelId.MainMenu && !levelChanger.IsLoading, 3f));
        Assert.InRange(Time.time, 5f, 5.5f);
    }
}
