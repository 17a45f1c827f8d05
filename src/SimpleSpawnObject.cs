/*
 * A pooled chunk that reports where the next chunk starts and can return itself to the pool it was
 * taken from.
 */
using UnityEngine;
using Zenject;

public class SimpleSpawnObject : MonoBehaviour
{
    private GenericPool<SimpleSpawnObject> myPool;
    private Transform _catchedTransform;
    [SerializeField] private float _wight;

    public GenericPool<SimpleSpawnObject> MyPool {
        set {
            myPool = value;
        }
    }

    public GameObject CatchedGameObject { get { return gameObject; } }
    public Transform CatchedTransform { get {return _catchedTransform; } }
    /// <summary>
    /// The position shifted right by the width. A chunk at x 2 with width 5 gives x 7.
    /// </summary>
    public Vector3 NextSpawnPoint { get {return CatchedTransform.position + Vector3.right * _wight;}}

    private void Awake()
    {
        _catchedTransform = transform;
    }

    /// <summary>
    /// MyPool must be set first; SimpleSpawner sets it on every spawn.
    /// </summary>
    public void Release()
    {
        myPool.ReleaseObject(this);
    }

}
