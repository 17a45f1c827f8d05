/*
 * Keeps a horizontal strip of pooled chunks filled across the camera points. Start builds one pool
 * per chunk prefab and lays chunks end to end until the last one passes the right point by at
 * least one unit. Each LateUpdate releases the leftmost chunk once its end is left of the left
 * point, and adds one at the right end unless StopSpawn was called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
 
public class SimpleSpawner : MonoBehaviour
{
    [SerializeField] protected Transform startChunkGenerationPoint;

    [InjectOptional] protected readonly DiContainer _diContainer;
    [Inject(Id = "MiddleRight")] protected Transform _cameraRightPoint;
    [Inject(Id = "MiddleLeft")] protected Transform _cameraLeftPoint;
    [SerializeField] private List<SimpleSpawnObject> _spawnObjects;

    protected List<SimpleSpawnObject> _spawnedObjects = new List<SimpleSpawnObject>();
    protected List<GenericPool<SimpleSpawnObject>> _spawnObjectsPools = new List<GenericPool<SimpleSpawnObject>>();
    private bool _spawnStopped = false;
    private bool _initialized;

    protected virtual void LateUpdate()
    {
        if (_spawnedObjects.Count > 0)
        {
            SimpleSpawnObject first = _spawnedObjects.First();
            SimpleSpawnObject last = _spawnedObjects.Last();
            // Tests the chunk's end rather than its start, so a chunk is released only when its
            // whole width lies left of the point.
            if (first.NextSpawnPoint.x < _cameraLeftPoint.position.x)
            {
                ReleaseFirstChunk();
            }
            if (_spawnStopped == false)
            {
                // At most one chunk is added per frame. With the last end at x 10.5 and the right
                // point at 10, the gap is 0.5, below 1, so a chunk is added.
                if (last.NextSpawnPoint.x - _cameraRightPoint.position.x < 1)
                {
                    SpawnNextChunk();
                }
            }
        }
    }

    private void Start()
    {
        // Runs from Unity's Start or from InitWithObjects; the flag stops the pools from being
        // built a second time.
        if (_spawnObjects.IsNullOrEmpty() == false)
        {
            if (_initialized == false)
            {
                Init();
                Pregenerate();
                _initialized = true;
            }
        }
    }


    public void Init()
    {
        _spawnObjects.ForEach(chunk =>
        {
            // Creates one pool per prefab through the container, passing the prefab's GameObject,
            // 1 and this transform.
            _spawnObjectsPools.Add(_diContainer.Instantiate<GenericPool<SimpleSpawnObject>>(new object[] {chunk.CatchedGameObject, 1, transform}));
        });
    }

    public virtual void StopSpawn()
    {
        _spawnStopped = true;
    }

    public void InitWithObjects(List<SimpleSpawnObject> spawnObjects)
    {
        _spawnObjects = spawnObjects;
        // Calling Start directly lets objects supplied after Unity's own Start still initialize.
        // Once initialized, the call does nothing.
        Start();
    }

    public virtual void Pregenerate()
    {
        Vector3 startPosition = startChunkGenerationPoint.position;
        SimpleSpawnObject generatedChunk;
        // The do-while places at least one chunk, even when the start point is already past the
        // right point.
        do
        {
            generatedChunk = SpawnChunkAt(startPosition);
            _spawnedObjects.Add(generatedChunk);
            startPosition = generatedChunk.NextSpawnPoint;
        } while (_spawnedObjects.Last().NextSpawnPoint.x - _cameraRightPoint.position.x < 1);
    }

    private void SpawnNextChunk()
    {
        _spawnedObjects.Add(SpawnChunkAt(_spawnedObjects.Last().NextSpawnPoint));
    }

    protected virtual SimpleSpawnObject SpawnChunkAt(Vector3 spawnPoint)
    {
        GenericPool<SimpleSpawnObject> pool = _spawnObjectsPools.GetRandomItem();
        SimpleSpawnObject chunk = pool.GetObjectFromPool();
        // Recorded on the chunk so that Release returns it to the pool it came from.
        chunk.MyPool = pool;
        chunk.CatchedTransform.SetParent(startChunkGenerationPoint);
        chunk.CatchedTransform.position = spawnPoint;
        return chunk;
    }

    protected virtual void ReleaseFirstChunk()
    {
        SimpleSpawnObject chunk = _spawnedObjects.First();
        _spawnedObjects.Remove(chunk);
        chunk.Release();
    }

}
