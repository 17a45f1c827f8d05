/*
 * Inspector data for one egg id: its prefabs for the shelf, the customizing scene and the throwing
 * scene. All are read-only in code and set through Unity serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class EasterEggsConfig
{
    [SerializeField]
    private EasterEggID _eggId;

    [SerializeField]
    private ChooseCharacterEggController _eggPrefabOnShelf;

    [SerializeField]
    private CustomEggEggController _eggPrefabCustomizable;

    [SerializeField]
    private CatchTheEggsEggController _eggPrefabThrowable;

    public EasterEggID EggId
    {
        get { return _eggId; }
    }

    public ChooseCharacterEggController EggPrefabOnShelf
    {
        get { return _eggPrefabOnShelf; }
    }

    public CustomEggEggController EggPrefabCustomizable
    {
        get { return _eggPrefabCustomizable; }
    }

    public CatchTheEggsEggController EggPrefabThrowable
    {
        get { return _eggPrefabThrowable; }
    }
}
