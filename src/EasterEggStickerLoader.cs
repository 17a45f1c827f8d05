/*
 * On Start, looks up the saved entry in GameSettings.SavedEggsConfig whose EggId matches _eggId.
 * It stops early when the list is empty or no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class EasterEggStickerLoader : MonoBehaviour
{
    [SerializeField]
    private EasterEggID _eggId;

    private void LoadStickers()
    {
        List<EasterEggData> savedEggs = GameSettings.SavedEggsConfig;

        if (savedEggs.IsNullOrEmpty())
        {
            return;
        }

        // List.Find returns null when no entry matches.
        EasterEggData savedEgg = savedEggs.Find(obj => obj.EggId == _eggId);

        if (savedEgg == null)
        {
            return;
        }
    }

    private void Start()
    {
        LoadStickers();
    }
}
