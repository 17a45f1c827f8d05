/// <summary>
/// The push popup is offered every few finished shopping rounds until the user says yes.
/// </summary>
public class PushRequestPopupRequestChecker
{
    private const int ShoppingCyclesBetweenRequests = 2;

    private readonly SerializedPrefsBool _pushRequestSuccess = new SerializedPrefsBool("Common.PushRequestSuccess", false);

    public bool PushRequestSuccess
    {
        get { return _pushRequestSuccess.Value; }
        set { _pushRequestSuccess.Value = value; }
    }

    public bool RequestAvailable => !PushRequestSuccess &&
        GameSettings.CompleteShoppingCycles - GameSettings.LastPushShowShoppingCycle >= ShoppingCyclesBetweenRequests;
}
