/*
 * Each time it is enabled, shows a random character sprite whose name differs from the sprite
 * currently displayed.
 */
using UnityEngine;
using System.Collections.Generic;
using Shopping.Categories;

public class LoadScreen : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite _charSprite;
    [SerializeField]
    private List<string> _charSpritesNames;

    private void OnEnable()
    {
        _charSprite.SetSprite(_charSpritesNames.FindAll(obj => obj != _charSprite.CurrentSprite.name).GetRandomItem());
    }
}
