/*
 * Builds the shopping scene's character from the config matching GameSettings.Character, which the
 * buy popups set before loading the Shop level. It then binds that character for injection and
 * places it at the pivot.
 */
using UnityEngine;
using Zenject;
using Shopping.Character;

public class ShoppingInstaller : MonoInstaller<ShoppingInstaller>
{
    [SerializeField]
    private Transform _characterPivot;
    
    [Inject]
    private CharacterConfigHolder _characterConfig;

    public override void InstallBindings()
    {
        // With no matching config, Find gives null and InstantiateCharacter then throws.
        var charConfig = _characterConfig.CharactersConfigs.Find(config => config.Character == GameSettings.Character);

        var character = charConfig.InstantiateCharacter(Container);

        Container.Bind<GameplayCharacterController>().FromInstance(character).AsSingle();
        character.transform.SetParent(_characterPivot);
        // SetParent keeps the world position by default, so the local position is reset to put the
        // character exactly on the pivot.
        character.transform.localPosition = Vector3.zero;

        Container.Bind<ShoppingCycleZenjectLinksFixer>().AsSingle();
    }
}
