/*
 * Turns the injected character left or right according to the serialized direction; any other
 * direction value does nothing.
 */
using UnityEngine;
using Zenject;

public class CatchTheEggsLeftMovementButton : AbstractButton
{
	[Inject] private CatchTheEggsCharacterController _character;
	
	[SerializeField] private CatchTheEggsMovementButtonDirection _direction;

	protected override void ButtonAction()
	{
		if (_direction == CatchTheEggsMovementButtonDirection.Left)
		{
			_character.PressLeftButton();
		}
		
		if (_direction == CatchTheEggsMovementButtonDirection.Right)
		{
			_character.PressRightButton();
		}
	}
}
