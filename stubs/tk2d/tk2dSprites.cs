// Stand-in for 2D Toolkit's sprite classes (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite,
// tk2dSpriteDefinition, tk2dSpriteCollectionData, tk2dTextMesh, tk2dSystem). State only, nothing is drawn.
// There is no art: a sprite name not yet in a collection becomes a blank 1x1-unit placeholder definition.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime
{
    /// <summary>Stand-in for tk2d's runtime namespace (the game only imports it).</summary>
    public interface ISpriteCollectionForceBuild
    {
    }
}

/// <summary>Stand-in for tk2dSystem: only the current platform name ("1x", "2x", "" = default).</summary>
public class tk2dSystem
{
    static string _currentPlatform = "";

    static tk2dSystem()
    {
        EngineLoop.OnReset += () => _currentPlatform = "";
    }

    public static string CurrentPlatform
    {
        get { return _currentPlatform; }
        set { _currentPlatform = value ?? ""; }
    }
}

/// <summary>One sprite of a collection: a name and its local bounds (placeholders are 1x1 units).</summary>
[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Vector3 boundsCenter = Vector3.zero;
    public Vector3 boundsSize = new Vector3(1f, 1f, 0f);

    public Bounds GetBounds()
    {
        return new Bounds(boundsCenter, boundsSize);
    }
}

/// <summary>Stand-in for tk2dSpriteCollectionData: a list of sprite definitions found by name.</summary>
[Serializable]
public class tk2dSpriteCollectionData
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    public int Count { get { return spriteDefinitions.Count; } }

    /// <summary>Index of the named sprite, or -1.</summary>
    public int GetSpriteIdByName(string name)
    {
        return spriteDefinitions.FindIndex(d => d.name == name);
    }

    /// <summary>Index of the named sprite; a missing name is added as a blank placeholder.</summary>
    internal int GetOrAddSpriteId(string name)
    {
        int id = GetSpriteIdByName(name);
        if (id >= 0) return id;
        spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
        return spriteDefinitions.Count - 1;
    }
}

/// <summary>Stand-in for tk2dBaseSprite: colour, the current sprite of its collection.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        LowerLeft,
        MiddleLeft,
        UpperLeft,
    }

    [SerializeField] protected tk2dSpriteCollectionData collection;
    [SerializeField] protected int _spriteId;
    [SerializeField] protected Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null) collection = new tk2dSpriteCollectionData();
            if (collection.spriteDefinitions.Count == 0) collection.GetOrAddSpriteId("");
            return collection;
        }
        set { collection = value; }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection.spriteDefinitions[Mathf.Clamp(_spriteId, 0, Collection.Count - 1)]; }
    }

    public bool SetSprite(string spriteName)
    {
        _spriteId = Collection.GetOrAddSpriteId(spriteName);
        return true;
    }
}

/// <summary>Stand-in for tk2dSprite (a plain sprite).</summary>
public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>Stand-in for tk2dSlicedSprite: a 9-sliced sprite sized by dimensions (pixels).</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}

/// <summary>Stand-in for tk2dTextMesh: colour only (no drawing).</summary>
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}
