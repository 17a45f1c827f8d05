using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Pool of copies of one prefab, made through the container so each copy gets its injections.
/// Made by DiContainer.Instantiate with the prefab, the number of copies to make at once and their
/// parent.
/// </summary>
public class GenericPool<T> where T : Component
{
    private readonly DiContainer _container;
    private readonly GameObject _prefab;
    private readonly Transform _parent;
    private readonly List<T> _objects = new List<T>();
    private readonly Stack<T> _free = new Stack<T>();

    public GenericPool(GameObject prefab, int count, Transform parent, DiContainer container)
    {
        _prefab = prefab;
        _parent = parent;
        _container = container;

        for (int i = 0; i < count; i++)
        {
            T obj = Create();
            obj.gameObject.SetActive(false);
            _free.Push(obj);
        }
    }

    /// <summary>
    /// The prefab's own component, for reading its settings.
    /// </summary>
    public T GetOrigin()
    {
        return _prefab.GetComponent<T>();
    }

    /// <summary>
    /// A free copy (a new one when none is free), activated.
    /// </summary>
    public T GetObjectFromPool()
    {
        T obj = null;
        while (_free.Count > 0 && obj == null) obj = _free.Pop();
        if (obj == null) obj = Create();

        obj.gameObject.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Deactivates the copy and makes it free again; releasing a free copy again does nothing.
    /// </summary>
    public void ReleaseObject(T obj)
    {
        if (obj == null || _free.Contains(obj)) return;

        obj.gameObject.SetActive(false);
        _free.Push(obj);
    }

    public List<T> GetAllActiveObjects()
    {
        return _objects.FindAll(obj => obj != null && !_free.Contains(obj));
    }

    public bool IsObjectExistInPool(T obj)
    {
        return _objects.Contains(obj);
    }

    private T Create()
    {
        T obj = _container.InstantiatePrefabForComponent<T>(_prefab);
        obj.transform.SetParent(_parent, false);
        _objects.Add(obj);
        return obj;
    }
}
