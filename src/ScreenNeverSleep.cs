using UnityEngine;
using Zenject;

/// <summary>
/// Скрипт для приостановки перехода в неактивное состояние при отможительном бездействии с устройствром
/// </summary>
public class ScreenNeverSleep : IInitializable
{
    /// <summary>
    /// Отключение перехода экрана в спящий режим
    /// </summary>
    public void Initialize()
    {
        // Set once and never restored, so it holds for the rest of the session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
