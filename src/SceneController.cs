using UnityEngine;

/// <summary>
/// Класс для получения текущего контроллера сцены
/// </summary>
public class SceneController<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Ссылка на контроллер сцены
    /// </summary>
    public static T Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Первоначальный метод
    /// </summary>
    private void Awake()
    {
        // A second controller of the same type destroys its own object and skips OnAwake, so the
        // first one stays current.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        // Unlike the global singleton, this instance is not kept across scene loads.
        Instance = this as T;
        OnAwake();
    }

    /// <summary>
    /// Очистка ссылки на контроллер сцены
    /// </summary>
    private void OnDestroy()
    {
        // Only the current instance clears the reference, but a rejected duplicate still runs
        // OnReleaseResource.
        if (Instance == this)
        {
            Instance = null;
        }
        OnReleaseResource();
    }

    /// <summary>
    /// Обработчик OnAwake
    /// </summary>
    protected virtual void OnAwake()
    { }

    /// <summary>
    /// Обработчик OnReleaseResource
    /// </summary>
    protected virtual void OnReleaseResource()
    { }
}
