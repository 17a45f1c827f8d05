/*
 * Serializable settings for one character: its ID and name text, a base status that starts as
 * Free, a prefab and a panel icon name. InstantiateCharacter spawns the prefab through a Zenject
 * container and passes the character ID as an extra argument, so the spawned controller receives
 * it.
 */
using System;
using UnityEngine;
using Zenject;
using Shopping.Character;

[Serializable]
public class CharacterConfig
{
    [SerializeField, HideInInspector] private string _name;
    [SerializeField, HideInInspector] private CharacterID _character;
    [SerializeField] private CharacterStatus _status;
    [SerializeField] private GameplayCharacterController _prefab;

    [SerializeField] private string _panelIconName;


    public CharacterConfig(CharacterID character)
    {
        _character = character;
        _name = character.ToString();
        _status = CharacterStatus.Free;
    }

    public CharacterID Character => _character;

    public CharacterStatus BaseStatus => _status;

    public GameplayCharacterController InstantiateCharacter(DiContainer container)
    {
        return container.InstantiatePrefabForComponent<GameplayCharacterController>(_prefab, new object[] { _character });
    }
    public string PanelIconName => _panelIconName;
}
