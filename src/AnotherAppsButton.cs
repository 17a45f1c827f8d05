using UnityEngine;

/// <summary>
/// Кнопка/функционал кнопки перехода в Другие приложения автора
/// </summary>
public class AnotherAppsButton : AbstractButton
{
    /// <summary>
    /// Проверка соединения с интернетом
    /// </summary>
    [Zenject.Inject] private readonly IInternetConnection _internetConnection;

    /// <summary>
    /// Обработчик нажатия по кнопке
    /// </summary>
    protected override void ButtonAction()
    {
        // Only the success callback leads to the link; the second callback is left null, so
        // nothing here runs when the check fails.
        _internetConnection.CheckConnection(InternetSuccesses, null, LostInternetMessage.transition);
    }

    /// <summary>
    /// Обработчик успешного подключения к интернету
    /// </summary>
    protected void InternetSuccesses()
    {
        Transition();
    }

    /// <summary>
    /// Выполнение перехода
    /// </summary>
    private void Transition()
    {
        "Open other apps url".LogEditor(Color.green);

        // Outside Android and iOS, including the editor, the link is never opened and only the log
        // line runs.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(ServicesIds.PublucherURL);
        }
    }
}
