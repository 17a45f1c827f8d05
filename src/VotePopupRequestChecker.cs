/// <summary>
/// The rate popup is offered every few finished shopping rounds until the user rates or writes.
/// </summary>
public class VotePopupRequestChecker
{
    private const int ShoppingCyclesBetweenRequests = 3;

    private readonly SerializedPrefsBool _voteRequestSuccess = new SerializedPrefsBool("Common.VoteRequestSuccess", false);

    public bool VoteRequestSuccess
    {
        get { return _voteRequestSuccess.Value; }
        set { _voteRequestSuccess.Value = value; }
    }

    public bool RequestAvailable => !VoteRequestSuccess &&
        GameSettings.CompleteShoppingCycles - GameSettings.LastVoteShowShoppingCycle >= ShoppingCyclesBetweenRequests;
}
