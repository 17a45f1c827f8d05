using System;
using System.Collections.Generic;
using ModestTree;
using UnityEngine;

/// <summary>
/// Four colours for one car; the saved form keeps only RGB and always restores alpha as 255.
/// </summary>
[Serializable]
public class CarPallete
{
    public Color32 ColorBase;
    public Color32 ColorContour;
    public Color32 ColorTrunc;
    public Color32 ColorRoof;
    

    public CarPallete(Color32 newBase, Color32 newContour, Color32 newTrunc, Color32 newRoof)
    {
        ColorBase = newBase;
        ColorContour = newContour;
        ColorRoof = newRoof;
        ColorTrunc = newTrunc;
    }
}

public class CarColorController : MonoBehaviour
{
    [Header("Car On Scene Elements")]
    [SerializeField] private List<tk2dSprite> _spriteBase; 
    [SerializeField] private List<tk2dSprite> _spriteContour; 
    [SerializeField] private List<tk2dSprite> _spriteTrunk; 
    [SerializeField] private List<tk2dSprite> _spriteRoof;

    [Header("Car Palletes")]
    [SerializeField] private List<CarPallete> _carPalletes; 

    /// <summary>
    /// Used as the upper bound when a new random palette index is picked.
    /// </summary>
    public int GetPalletCount()
    {
        return _carPalletes.Count;
    }
    
    private void Start()
    {
        Fill();
    }

    /// <summary>
    /// Reloads from PlayerPrefs only when the inspector list is empty, then colours every sprite
    /// group from the stored palette index.
    /// </summary>
    public void Fill()
    {
        if (_carPalletes.Count ==0)
        {
            LoadPalletes();
        }
        // The saved index must lie within the palette list, or indexing throws.
        _spriteBase.ForEach((spr => { spr.color = _carPalletes[PlayerPrefs.GetInt("CarPalleteIndex")].ColorBase; }));
        _spriteContour.ForEach((spr => { spr.color = _carPalletes[PlayerPrefs.GetInt("CarPalleteIndex")].ColorContour; }));
        _spriteTrunk.ForEach((spr => { spr.color = _carPalletes[PlayerPrefs.GetInt("CarPalleteIndex")].ColorTrunc; }));
        _spriteRoof.ForEach((spr => { spr.color = _carPalletes[PlayerPrefs.GetInt("CarPalleteIndex")].ColorRoof; }));
        
        // Saving after every fill keeps the stored palettes in step with the inspector list.
        SavePalletes();
    }


    /// <summary>
    /// Format: 12 comma-separated bytes per palette (base, contour, trunk, roof as RGB), e.g. two
    /// palettes give 24 numbers.
    /// </summary>
    private void SavePalletes()
    {
        if (_carPalletes.Count == 0) return;

        string saveString = string.Empty;

        _carPalletes.ForEach((pallete =>
        {
            saveString += pallete.ColorBase.r.ToString() + ",";
            saveString += pallete.ColorBase.g.ToString() + ",";
            saveString += pallete.ColorBase.b.ToString() + ",";
            
            saveString += pallete.ColorContour.r.ToString() + ",";
            saveString += pallete.ColorContour.g.ToString() + ",";
            saveString += pallete.ColorContour.b.ToString() + ",";
            
            saveString += pallete.ColorTrunc.r.ToString() + ",";
            saveString += pallete.ColorTrunc.g.ToString() + ",";
            saveString += pallete.ColorTrunc.b.ToString() + ",";
            
            saveString += pallete.ColorRoof.r.ToString() + ",";
            saveString += pallete.ColorRoof.g.ToString() + ",";
            saveString += pallete.ColorRoof.b.ToString() + ",";
        }));
        
        
        
        // Drops the trailing comma so the load side reads the final number as its own token.
        saveString = saveString.Substring(0, saveString.Length - 1);

        PlayerPrefs.SetString("CarPalletes",saveString);
    }

    private void LoadPalletes()
    {
        string savedPalletes = PlayerPrefs.GetString("CarPalletes");
        if (savedPalletes.IsEmpty()) return;
        // Inspector palettes take priority over saved ones.
        if (_carPalletes.Count != 0) return;
        
        savedPalletes.LogEditor(Color.black);
        
        List<byte> palleteBytes = new List<byte>();

        string token = string.Empty;

        for (int i = 0; i < savedPalletes.Length; i++)
        {
            if (savedPalletes[i] != ',')
            {
                token += savedPalletes[i];
            }
            else
            {
                palleteBytes.Add(Convert.ToByte(token));
                token = string.Empty;
            }
        }

        // The last number has no comma after it and would be lost without this add.
        palleteBytes.Add(Convert.ToByte(token));
        
        // Steps 12 at a time; a count that isn't a multiple of 12 throws on the last partial
        // group.
        for (int i = 0; i < palleteBytes.Count; i= i+12)
        {
            CarPallete newPallete = new CarPallete(new Color32(palleteBytes[i], palleteBytes[i + 1], palleteBytes[i + 2],255), 
                new Color32(palleteBytes[i + 3], palleteBytes[i + 4], palleteBytes[i + 5],255),
                new Color32(palleteBytes[i + 6], palleteBytes[i + 7], palleteBytes[i + 8],255),
                new Color32(palleteBytes[i + 9], palleteBytes[i + 10], palleteBytes[i + 11],255));
            _carPalletes.Add(newPallete);
        }
    }
}
