/*
 * Boots the game headless, takes LevelChanger and the consent service from the project container
 * and prints their events with the game time. It then steps frames, printing the logo fade every
 * half second, until MainMenu is current and done loading or RunUntil gives up. The exit code is 0
 * only if the menu loaded and EngineLoop recorded no errors.
 */
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// `dotnet run --project host`: launches the game, runs frames until LevelChanger has moved to
/// MainMenu, and prints what happened.
/// </summary>
public static class Program
{
    public static int Main()
    {
        GameHost.Launch();
        DiContainer container = ProjectContext.Instance.Container;
        LevelChanger levelChanger = container.Resolve<LevelChanger>();
        Advertisment.IAskForConsent consent = container.Resolve<Advertisment.IAskForConsent>();
        levelChanger.OnStartLoad += level => Console.WriteLine("{0,5:0.00}s  loading {1}", Time.time, level);
        levelChanger.OnEndLoad += level => Console.WriteLine("{0,5:0.00}s  loaded {1}", Time.time, level);
        consent.OnConsentAnswer += result => Console.WriteLine("{0,5:0.00}s  consent answered: {1}", Time.time, result);

        Console.WriteLine("{0,5:0.00}s  scene {1}; region {2}: consent {3}", Time.time, levelChanger.CurrentLevel,
            PreciseLocale.GetRegion(), consent.ConsentExists ? "known, menu loads at 5 s" : "asked, menu loads 1 s after the answer");

        LogoLoadMainMenu logo = UnityEngine.Object.FindObjectOfType<LogoLoadMainMenu>();
        // Index 0 is printed as the logo and index 1 as the cats, so this relies on two sprites in
        // that child order.
        tk2dSprite[] logos = logo.GetComponentsInChildren<tk2dSprite>();
        float nextReport = 0.5f;
        bool loaded = EngineLoop.RunUntil(() =>
        {
            // Unity's null check turns false once the logo object is destroyed, which stops the
            // fade reports.
            if (logo != null && Time.time >= nextReport)
            {
                Console.WriteLine("{0,5:0.00}s  logo alpha {1:0.00}, cats alpha {2:0.00}", Time.time, logos[0].color.a, logos[1].color.a);
                nextReport += 0.5f;
            }
            return levelChanger.CurrentLevel == LevelId.MainMenu && !levelChanger.IsLoading;
        }, 20f);

        Console.WriteLine(loaded ? "MainMenu is up." : "MainMenu did not load (consent still unanswered?).");
        EngineLoop.Errors.ForEach(e => Console.WriteLine("error: " + e));
        EngineLoop.Quit();
        return loaded && EngineLoop.Errors.Count == 0 ? 0 : 1;
    }
}
