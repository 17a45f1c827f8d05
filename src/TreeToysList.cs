/*
 * Asset holding a public list of AbstractCustomTreeItem entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeToysList : ScriptableObject
{
    public List<AbstractCustomTreeItem> toys;
}
