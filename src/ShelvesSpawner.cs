/*
 * Spawns the row of shelf chunks, taking each one from the pool whose template shelf has the
 * chosen category. After Pregenerate, the first chunk can use the start shelf category from
 * GameSettings, and every later one comes from NewSpawnedCategory, which walks the shopping list
 * in a cycle from the last spawned category. LateUpdate tells the gameplay controller once when
 * the first shelf's change-product point passes the camera's left point, and releasing that shelf
 * re-arms the call. StopSpawn stores the point where the last shelf ends.
 */
using Shopping;
using Shopping.Products;
using Shopping.ShoppingList;
using Shopping.Shelves;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class ShelvesSpawner : SimpleSpawner 
{
    [Inject] private ShoppingGameplayController _gameplayController = null;


    private Shopping.Categories.CategoryIDs _lastSpawnedCategory = Shopping.Categories.CategoryIDs.None;
    /// <summary>
    /// Set by Pregenerate and cleared on the first SpawnChunkAt call, so only one chunk uses the
    /// start category.
    /// </summary>
    private Boolean _firstShelfSpawn;
    private Boolean _shelfLeaveScreenInfoSended = false;
    private Vector3 _cashDeskSetupPoint = Vector3.zero;

    public Vector3 CashDeskSetupPoint 
    {
        get 
        {
            return _cashDeskSetupPoint;
        }
    }

    public override void Pregenerate()
    {
        // The row starts at the shelf the character was chosen at, when it was chosen at one.
        _firstShelfSpawn = GameSettings.StartShelfCategory != Shopping.Categories.CategoryIDs.None;
        base.Pregenerate();
    }

    protected override SimpleSpawnObject SpawnChunkAt(Vector3 spawnPoint)
    {
        GenericPool<SimpleSpawnObject> pool = null;
        if (_firstShelfSpawn)
        {
            _firstShelfSpawn = false;
            // Find yields null when no pool matches, so a pool for the start category must exist.
            pool = _spawnObjectsPools.Find(obj => ((BaseShelf)obj.GetOrigin()).Category == GameSettings.StartShelfCategory);
        }
        else 
        {
            var newCategoryToSpawn = NewSpawnedCategory;
            pool = _spawnObjectsPools.Find(obj => ((BaseShelf)obj.GetOrigin()).Category == newCategoryToSpawn);
            // The start-shelf branch does not record its category, so while _lastSpawnedCategory
            // is None the next shelf still comes from the first Active list item.
            _lastSpawnedCategory = newCategoryToSpawn;
        }
        var chunk = pool.GetObjectFromPool();
        chunk.MyPool = pool;
        chunk.CatchedTransform.SetParent(startChunkGenerationPoint);
        chunk.CatchedTransform.position = spawnPoint;
        return chunk;
    }

    protected override void ReleaseFirstChunk()
    {
        var chunkToRelease = _spawnedObjects.First();
        _spawnedObjects.Remove(chunkToRelease);
        chunkToRelease.Release();
        _shelfLeaveScreenInfoSended = false;
    }

    public Shopping.Categories.CategoryIDs NewSpawnedCategory 
    {
        get 
        {
            if (_lastSpawnedCategory == Shopping.Categories.CategoryIDs.None)
            {
                // With nothing recorded yet, takes the first Active item; First throws if there is
                // none.
                return _gameplayController.ShoppingList.First(obj => obj.Status == ProductStatus.Active).Category;
            }
            else 
            {
                var lastSpawnedIndex = _gameplayController.ShoppingList.FindIndex(obj => obj.Category == _lastSpawnedCategory);
                // Example: with list A,B,C,D and B last spawned, the index is 1, so the range is
                // C,D and then A,B is appended. The first Active or Inactive item wins, and B is
                // picked again only when C, D and A are neither. If the category is not found,
                // FindIndex gives -1 and the range is the whole list in order.
                var range = _gameplayController.ShoppingList.GetRange(lastSpawnedIndex + 1, _gameplayController.ShoppingList.Count - lastSpawnedIndex - 1);
                range.AddRange(_gameplayController.ShoppingList.GetRange(0, lastSpawnedIndex + 1));
                return range.First(obj => obj.Status == ProductStatus.Active || obj.Status == ProductStatus.Inactive).Category;
            }
        }
    }

    public override void StopSpawn()
    {
        base.StopSpawn();
        // The cash desk goes where the next shelf would have gone. Last throws if no shelf was
        // spawned.
        SimpleSpawnObject lastShelf = _spawnedObjects.Last();
        _cashDeskSetupPoint = lastShelf.NextSpawnPoint;
    }

    protected override void LateUpdate() 
    {
        if (_spawnedObjects.IsNullOrEmpty()) 
        {
            base.LateUpdate();
            return;
        }
        var firstChunk = (BaseShelf)_spawnedObjects.First();
        if (!_shelfLeaveScreenInfoSended)
        {
            if (firstChunk.ChangeProductPoint.x < _cameraLeftPoint.position.x)
            {
                _gameplayController.ShelfLeaveScreen(firstChunk.Category);
                _shelfLeaveScreenInfoSended = true;
            }
        }
        base.LateUpdate();
    }
}
