/*
 * Asset that lists character configs and works out each character's current status.
 */
using Shopping.Categories;
using Store;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CharacterConfigHolder : ScriptableObject
{
    [Inject] InAppDictionary _inappDictionary;

    [SerializeField] private List<CharacterConfig> _charactersConfigs;

    public List<CharacterConfig> CharactersConfigs => _charactersConfigs;


    /// <summary>
    /// Any in-app purchase makes every character Free. Otherwise the base status is read from the
    /// list, so the character must be listed.
    /// </summary>
    public CharacterStatus Status(CharacterID character)
    {
        if (_inappDictionary.IsAnyPurchased())
        {
            return CharacterStatus.Free;
        }
        return _charactersConfigs.Find(obj => obj.Character == character).BaseStatus;
    }

}
