/*
 * Builds the character whose cycle state is JustCompleted from a prefab list and places it at the
 * spawn point, mirrored on x. It is exposed as PlayerOnScene for other controllers.
 */
using System.Collections.Generic;
using DG.Tweening;
using Shopping;
using Shopping.Config;
using UnityEngine;
using Zenject;

public class PlayerSpawner : MonoBehaviour
{
    [Inject]
    private DiContainer _diContainer;
    [Inject]
    private CharacterConfigHolder _charactersHolder;
    [Inject]
    private CycleCharacterConfigHolder _cycleHolder;
    [Inject]
    private GameplayConfig _gamePlayConfig;

    [SerializeField]
    private List<BaseCharacterController> _characterPrefabs;
    [SerializeField]
    private Transform _spawnPoint;

    [System.NonSerialized]
    public BaseCharacterController PlayerOnScene;

    private GameplayCycle _currentCycle;

    public void Spawn()
    {
        _currentCycle = _cycleHolder.CurrentGameplayCycle;

        for (int i = 0; i < _currentCycle.CycleCharactersConfig.Count; i++)
        {
            if (_currentCycle.CycleCharactersConfig[i].State == CycleCharacterConfigState.JustCompleted)
            {
                CharacterConfig characterConfig = _charactersHolder.CharactersConfigs.Find(
                    (config) => config.Character == _currentCycle.CycleCharactersConfig[i].Character);
                // Prefabs are indexed by the character enum value minus one, so value 1 maps to
                // _characterPrefabs[0]. When several characters match, only the last one spawned
                // is kept in PlayerOnScene.
                PlayerOnScene = Instantiate(_characterPrefabs[((int)characterConfig.Character) - 1]);
            }
        }
            
        // Relies on the loop above having spawned a character; with no JustCompleted entry there
        // is nothing to place.
        PlayerOnScene.transform.SetParent(_spawnPoint);
        PlayerOnScene.transform.DOLocalMove(Vector3.zero, 0);
        PlayerOnScene.transform.DOScaleX(-1, 0);
    }
}
