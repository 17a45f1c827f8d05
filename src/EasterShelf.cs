/*
 * On Start, creates one shelf egg through the container for each saved egg, places egg i at pivot
 * i and initialises it with its id. Eggs on this shelf have their colliders turned off.
 */
using System.Collections.Generic;
using Shopping.Categories;
using UnityEngine;
using Zenject;


public class EasterShelf : MonoBehaviour
{
    [Inject]
    private DiContainer _container;

    [Inject]
    private EasterEggsConfigHolder _easterEggsConfig;

    [SerializeField] private List<Transform> _eggsPivots;

    private void Start()
    {
        LoadEggs();
    }

    private void LoadEggs()
    {
        var easterEggData = GameSettings.SavedEggsConfig;
        if(easterEggData.IsNullOrEmpty())
        {
            return;
        }

        for(var i = 0; i < easterEggData.Count; i++)
        {
            var config = _easterEggsConfig.EasterEggsConfig.Find(obj => obj.EggId == easterEggData[i].EggId).EggPrefabOnShelf;
            var egg = _container.InstantiatePrefabForComponent<ChooseCharacterEggController>(config);
            // Pivot i holds saved egg i, so there must be at least as many pivots as saved eggs.
            egg.transform.SetParent(_eggsPivots[i]);
            egg.transform.localPosition = Vector3.zero;
            egg.transform.localScale = Vector3.one;
            egg.Init(easterEggData[i].EggId);
            egg.SetColliderState(false);
        }

    }
}
