using tk2dRuntime;
using UnityEngine;

/// <summary>
/// Контроллер для определения текущей платформы(для разного отображения на разных устройствах, обсчитывается проекцией камеры)
/// </summary>
public class GraphicPlatformController : SingletonMonoBehaviour<GraphicPlatformController>
{
    /// <summary>
    /// Обработчик OnAwake
    /// </summary>
    protected override void OnAwake()
    {
        // Pixel width is read once at Awake; exactly 1600 still selects "1x", anything wider
        // selects "2x".
        if (Screen.width <= 1600)
        {
            tk2dSystem.CurrentPlatform = "1x";
        }
        else
        {
            tk2dSystem.CurrentPlatform = "2x";
        }
    }
}
