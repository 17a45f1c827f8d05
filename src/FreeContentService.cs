using System;
using Store;
using Zenject;

/// <summary>
/// Content of the free build: paid content opens once anything is bought.
/// </summary>
public class FreeContentService : IContentService
{
    [Inject] private readonly IInAppManager _inAppManager;
    [Inject] private readonly InAppDictionary _inAppDictionary;

    public event Action OnUnlockAll = () => { };

    public bool IsPaidVersion => false;

    public bool IsUnlockAll => _inAppDictionary.IsAnyPurchased();

    public void Initialize()
    {
        _inAppManager.OnPurchaseSuccess += PurchaseSuccessHandler;
    }

    public void Dispose()
    {
        _inAppManager.OnPurchaseSuccess -= PurchaseSuccessHandler;
    }

    private void PurchaseSuccessHandler(InAppProduct product)
    {
        OnUnlockAll();
    }
}
