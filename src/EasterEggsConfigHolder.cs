/*
 * ScriptableObject holding the egg configs. The getter returns a new list each call, so adding or
 * removing entries leaves the asset's list unchanged, but the entries themselves are shared
 * references.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EasterEggsConfigHolder : ScriptableObject
{
    public const string LoadPath = "Configs/EasterEggsConfigHolder";

    [SerializeField]
    private List<EasterEggsConfig> _easterEggsConfig;

    public List<EasterEggsConfig> EasterEggsConfig
    {
        get
        {
            return _easterEggsConfig
            .Select(obj => obj)
            .ToList();
        }
    }
}
