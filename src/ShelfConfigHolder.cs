/*
 * Asset that answers which shelves are unlocked and unlocks shelves by cycle number.
 */
using Shopping.Categories;
using Store;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ShelfConfigHolder : ScriptableObject
{
    [Inject] InAppDictionary _inappDictionary;
    [SerializeField] private List<ShelfConfig> _shelfConfigs;
    public List<ShelfConfig> Configs => _shelfConfigs;

    public bool IsUnlocked(CategoryIDs category)
    {
        bool isAllFree = _inappDictionary.IsAnyPurchased();
        bool isAllUnlocked =  _inappDictionary.IsAnyPurchased();
        // Any in-app purchase unlocks every shelf. Otherwise the category's shelf must be in the
        // list.
        return isAllFree || isAllUnlocked || _shelfConfigs.Find(config => config.Category == category).Unlocked;
    }

    public CategoryIDs FindShelfForUnlock(int cycleNumber)
    {
        // Returns the first still-locked LockedForCycles shelf set for this cycle, or
        // CategoryIDs.None when no shelf matches.
        ShelfConfig shelf = _shelfConfigs.Find(obj => IsUnlocked(obj.Category) == false && obj.Status == ShelfStatus.LockedForCycles && obj.UnlockCycleNumber == cycleNumber);
        if (shelf != null) return shelf.Category;
        return CategoryIDs.None;
    }

    public void UnlockShelf(int cycleNumber)
    {
        // Matches on cycle number only and ignores status; a shelf with that number must exist.
        ShelfConfig shelf = _shelfConfigs.Find(obj => obj.UnlockCycleNumber == cycleNumber);
        shelf.Unlocked = true;
    }

}
