using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine with the host's prefabs and scenes registered, PlayerPrefs in
/// a folder of its own, and the engine's logged errors checked at the end.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        Debug.Enabled = false;
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        GameHost.RegisterPrefabs();
        GameHost.RegisterScenes();
    }

    protected static DiContainer Project => ProjectContext.Instance.Container;

    protected static T Resolve<T>() => Project.Resolve<T>();

    protected static Type GameType(string name) => typeof(LevelChanger).Assembly.GetType(name, true);

    /// <summary>Sets a product's serialized id enum (e.g. FruitProductsIDs) from its number.</summary>
    protected static T WithId<T>(T component, int id) where T : Component
    {
        FieldInfo field = component.GetType().GetField("_productID", BindingFlags.Instance | BindingFlags.NonPublic);
        field.SetValue(component, Enum.ToObject(field.FieldType, id));
        return component;
    }

    /// <summary>Loads a level through LevelChanger, as the game does, and waits until it has loaded.</summary>
    protected static void LoadLevel(LevelId level)
    {
        LevelChanger levelChanger = Resolve<LevelChanger>();
        levelChanger.StartLoadLevel(level, false);
        Assert.True(EngineLoop.RunUntil(() => !levelChanger.IsLoading, 5f), "level " + level + " did not load");
    }

    /// <summary>Presses and releases the pointer over a world point seen by the camera.</summary>
    protected static void Tap(Camera camera, Vector3 world)
    {
        Vector3 screen = camera.WorldToScreenPoint(world);
        Input.SetMousePosition(screen);
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
    }

    public virtual void Dispose()
    {
        var errors = EngineLoop.Errors.ToArray();
        EngineLoop.Reset();
        Assert.Empty(errors);
    }
}
