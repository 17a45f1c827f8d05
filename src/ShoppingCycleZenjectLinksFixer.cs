/*
 * Holds the gameplay controller and the character controller that Zenject injects and exposes them
 * through read-only properties. Both stay null until injection has run.
 */
using Shopping;
using Shopping.Character;
using UnityEngine;
using Zenject;

public class ShoppingCycleZenjectLinksFixer
{
    [Inject] private ShoppingGameplayController _gamePlayController = null;
    public ShoppingGameplayController GameplayController 
    {
        get 
        {
            return _gamePlayController;
        }
    }

    [Inject] private GameplayCharacterController _characterController = null;
    public GameplayCharacterController CharacterController 
    {
        get 
        {
            return _characterController;
        }
    }
}
