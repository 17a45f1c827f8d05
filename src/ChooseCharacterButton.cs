/*
 * Clicking stores this button's serialized character in GameSettings.Character.
 */
using UnityEngine;

public class ChooseCharacterButton : AbstractButton
{
    [SerializeField] private CharacterID _character;

    protected override void ButtonAction()
    {
        GameSettings.Character = _character;
    }
}
