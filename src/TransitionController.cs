using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Shopping;
using Shopping.Character;
using Shopping.Config;
using UnityEngine;
using Zenject;

/// <summary>
/// Starts one of three stages depending on TransitionLevel: walk to car, ticket, or snow figure and
/// end of cycle.
/// </summary>
public class TransitionController : MonoBehaviour
{
    [Zenject.Inject]
    private DiContainer _diContainer;

    [Zenject.Inject]
    private CharacterConfigHolder _charactersHolder;

    [Inject]
    private CycleCharacterConfigHolder _cycleHolder;
    
    [Inject]
    private GameplayConfig _gamePlayConfig;
    
    [Zenject.Inject]
    private PopupManager _popupManager;
    
    [Inject]
    private LevelChanger _levelChanger;
    
    private GameplayCycle _currentCycle;

    [SerializeField] private Transform _playerSpawnPoint;
    [SerializeField] private Transform _targetWp;
    [SerializeField] private Transform _ticket;
    [SerializeField] private Transform _artist;

    [SerializeField] private ParentController _parentController;
    [SerializeField] private PlayerSpawner _spawner;

    [SerializeField] private GameTransition.GameTransitionAnimation _transitionAnimation;
    
    [SerializeField] private CarColorController _carColorController;
    
    /// <summary>
    /// Any value other than 0, 1 or 2 starts no stage.
    /// </summary>
    private void Awake()
    {
        switch (PlayerPrefs.GetInt("TransitionLevel"))
        {
            case 0: Level1_CatGotoCar();
                break;
            case 1: Level2_ShowTicket();
                break;
            case 2: Level3_FunFigureAndEndOfCycle();
                break;
        }
    }

    /// <summary>
    /// Picks a parent and a palette index different from the last ones (when there are two or more).
    /// </summary>
    void CheckRandom()
    {
        int maxRnd = _parentController.GetParentsCount();
        int lastRnd = PlayerPrefs.GetInt("LastParentIndex");

        int newRnd = 0;
        // Starting at 0 forces a reroll when the last index was 0; otherwise 0 is taken at once.
        while (lastRnd == newRnd && maxRnd > 1)
        {
            newRnd = Random.Range(0, maxRnd);
        }
        PlayerPrefs.SetInt("LastParentIndex", newRnd);
        _parentController.ShowParent();


        maxRnd = _carColorController.GetPalletCount();
        lastRnd = PlayerPrefs.GetInt("CarPalleteIndex");

        newRnd = 0;
        while (lastRnd == newRnd && maxRnd > 1)
        {
            newRnd = Random.Range(0, maxRnd);
        }
        PlayerPrefs.SetInt("CarPalleteIndex", newRnd);
        _carColorController.Fill();
    }
    
    private void Level2_ShowTicket()
    {
        // The character that just completed replaces this; if none did, the animation gets this
        // unattached instance.
        BaseCharacterController character = new BaseCharacterController();
        
        _currentCycle = _cycleHolder.CurrentGameplayCycle;
        for (int i = 0; i < _currentCycle.CycleCharactersConfig.Count; i++)
        {
            CycleCharacterConfig config = _currentCycle.CycleCharactersConfig[i];
            if (config.State == CycleCharacterConfigState.JustCompleted)
            {
                GameplayCharacterController SelectedCharacter
                    = _charactersHolder.CharactersConfigs.Find((characterConfig =>
                        characterConfig.Character == config.Character)).InstantiateCharacter(_diContainer);
                
                SelectedCharacter.transform.SetParent(_playerSpawnPoint);
                SelectedCharacter.DeactivateBubble();
                // Duration 0 snaps the character to the scale and position where CatGotoCar ended.
                SelectedCharacter.transform.DOScale(new Vector3(-0.37f, 0.37f, 0.37f), 0).SetEase(Ease.Linear);
                SelectedCharacter.transform.DOMove(_targetWp.position, 0).SetEase(Ease.Linear);
               

                character = SelectedCharacter.CharacterAnimationController;
            }
        }
        
        _parentController.ShowParent();
        _transitionAnimation._currentChar = character;
        
        _parentController.ConnectModelsToAnimator();

        _transitionAnimation.ShowCarAway();
    }
    
    private void Level3_FunFigureAndEndOfCycle()
    {
        CheckRandom();

        // The player has to exist before PlayerOnScene can be read.
        _spawner.Spawn();
        
        _transitionAnimation._currentChar = _spawner.PlayerOnScene;
        _spawner.PlayerOnScene.transform.DOScale(new Vector3(-1f, 1f, 1f), 0);
     
        _parentController.ConnectModelsToAnimator();
        
        _transitionAnimation.ShowEndCycle();
    }

    private void Level1_CatGotoCar()
    {
        _parentController.ShowParent();
        
        _currentCycle = _cycleHolder.CurrentGameplayCycle;
        for (int i = 0; i < _currentCycle.CycleCharactersConfig.Count; i++)
        {
            CycleCharacterConfig config = _currentCycle.CycleCharactersConfig[i];
            if (config.State == CycleCharacterConfigState.JustCompleted)
            {   
                GameplayCharacterController SelectedCharacter
                    = _charactersHolder.CharactersConfigs.Find((characterConfig =>
                        characterConfig.Character == config.Character)).InstantiateCharacter(_diContainer);
                
                SelectedCharacter.transform.SetParent(_playerSpawnPoint);
                // The X scale is flipped so the character faces the car.
                SelectedCharacter.transform.DOScaleX(-SelectedCharacter.transform.localScale.x, 0);
                SelectedCharacter.transform.DOLocalMove(Vector3.zero, 0);
                SelectedCharacter.DeactivateBubble();
                // The basket is restored in the config and on the character so the bought products
                // show.
                _gamePlayConfig.RestoreBasketProducts(config.BoughtProducts);
                SelectedCharacter.RestoreBasket(config.BoughtProducts);
                SelectedCharacter.transform.DOScale(new Vector3(-0.3f, 0.3f, 0.3f), 0);
                
                StartCoroutine(CatGotoCar(SelectedCharacter.CharacterAnimationController, SelectedCharacter.transform));
            }
        }

        

    }

    private IEnumerator CatGotoCar(BaseCharacterController character, Transform SelectedCharacter)
    {
        yield return new WaitForSeconds(1);
        character.StartWalk(3);
        
        
        // Scale and move both take 3 seconds, the same as the walk and the wait below.
        SelectedCharacter.DOScale(new Vector3(-0.37f, 0.37f, 0.37f), 3).SetEase(Ease.Linear);
        SelectedCharacter.DOMove(_targetWp.position, 3).SetEase(Ease.Linear);
        yield return new WaitForSeconds(3);
        character.StopWalk();
        yield return new WaitForSeconds(1);

        _levelChanger.StartLoadLevel(LevelId.CarTrunk);

    }

    public void TicketClick()
    {
        _transitionAnimation.DropDummy();
        _transitionAnimation.StopTicketTutorial();
        // The ticket shrinks while it flies to the artist, and the next level loads once it
        // arrives.
        _ticket.DOScale(Vector3.zero, 1f);
        
        _ticket.DOMove(_artist.transform.position, 1f).OnComplete((() =>
        {
            _levelChanger.StartLoadLevel(LevelId.SnowFigures);
        }));
         
    }
}
