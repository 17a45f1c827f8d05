/*
 * Serializable shelf settings whose unlock flag combines the configured status with a stored
 * boolean.
 */
using Shopping.Categories;
using System;
using UnityEngine;

[Serializable]
public class ShelfConfig
{
    [SerializeField, HideInInspector] private string _name;
    [SerializeField, HideInInspector] private CategoryIDs _category;
    [SerializeField] private ShelfStatus _status;
    [SerializeField] private int _unlockCycleNumber;
    [SerializeField]private SerializedPrefsBool _unlocked;
    /// <summary>
    /// The category name fills the placeholder, and then the key is passed through EncryptToBase64.
    /// </summary>
    private const string _unlockedPrefsMask = "Shelf.{0}.Unlocked";

    public ShelfConfig(CategoryIDs category)
    {
        _category = category;
        _name = category.ToString();
    }
    public CategoryIDs Category => _category;
    public ShelfStatus Status => _status;
    public int UnlockCycleNumber => _unlockCycleNumber;
    public bool Unlocked 
    { 
        get 
        {
            // The stored flag is created on first use with a default of false. A Free shelf reads
            // as unlocked whatever the flag holds.
            if (_unlocked == null) _unlocked = new SerializedPrefsBool(string.Format(_unlockedPrefsMask, _category.ToString()).EncryptToBase64(), false);
            return _status == ShelfStatus.Free || _unlocked.Value;
        }
        set
        {
            if (_unlocked == null) _unlocked = new SerializedPrefsBool(string.Format(_unlockedPrefsMask, _category.ToString()).EncryptToBase64(), false);
            // Setting only writes the stored flag, so on a Free shelf it never changes what the
            // getter returns.
            _unlocked.Value = value;
        }
    }
}
