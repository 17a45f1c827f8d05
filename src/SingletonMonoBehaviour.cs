using UnityEngine;
using Zenject;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    [InjectOptional] protected readonly DiContainer _diContainer;

    /// <summary>
    /// Ссылка на экземпляр
    /// </summary>
    private static T _instance;

    /// <summary>
    /// Флаг, определяющий, разрушен ли уже экземпляр
    /// </summary>
    private static bool _isDestroyed = false;

    /// <summary>
    /// Получить экземпляр T
    /// </summary>
    public static T Instance
    {
        get
        {
            // The flag is static and never reset, so once any T is destroyed the getter stops
            // creating one and can return null.
            if (_instance == null && !_isDestroyed)
            {
                // An object made here is not built by the container, which is why _diContainer is
                // optional and stays null for it.
                GameObject gameObject = new GameObject("~" + typeof(T).Name);
                _instance = gameObject.AddComponent<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Первоначальный метод
    /// </summary>
    protected virtual void Awake()
    {
        // Duplicates destroy themselves before DontDestroyOnLoad, so only the first instance
        // survives scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this as T;
        DontDestroyOnLoad(gameObject);
        OnAwake();
    }

    /// <summary>
    /// Пометка экземпляра как разрушенного
    /// </summary>
    protected virtual void OnDestroy()
    {
        _isDestroyed = true;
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

    /// <summary>
    /// Получить данный компонент в установленном типе А
    /// </summary>
    /// <typeparam name="A">Тип возвращаемого объекта синглтона</typeparam>
    public static A GetInstanceAs<A>() where A : T
    {
        // Returns null when the instance is not of type A.
        return Instance as A;
    }
}
