/*
 * Exposes paid and unlock-all flags plus an unlock event, inside Zenject's initialize/dispose
 * lifecycle.
 */
using System;
using Zenject;

public interface IContentService : IDisposable, IInitializable
{
    event Action OnUnlockAll;

    bool IsPaidVersion { get; }

    bool IsUnlockAll { get; }
}
