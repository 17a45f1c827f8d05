/// <summary>
/// A bubble button that asks its assigned gameplay controller to add a product to the basket, and
/// does nothing while no controller is set.
/// </summary>
public class GameplayCharacterBubbleButton : AbstractButton
{
	private Shopping.ShoppingGameplayController _gameplayController;

	public Shopping.ShoppingGameplayController GameplayController {
		set {
			_gameplayController = value;
		}
	}

	protected override void ButtonAction ()
	{
		if (_gameplayController != null) {
			_gameplayController.TryToAddProductToBasket ();
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		// The button hides itself on enable until a controller has been assigned through the
		// setter.
		if (_gameplayController == null) {
			gameObject.SetActive (false);
		}
	}
}
