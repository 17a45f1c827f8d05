using Shopping;
using UnityEngine;

/// <summary>
/// Completes the payment directly, skipping the normal shopping flow.
/// </summary>
public class ShopCheatButton : AbstractButton
{
    [SerializeField] private ShoppingGameplayController _shoppingGameplayController;

    protected override void ButtonAction()
    {
        _shoppingGameplayController.PaymentComplete();
    }
}
