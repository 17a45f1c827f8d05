/// <summary>
/// A rewarded ad paid out: the amount and the tag it was shown with.
/// </summary>
public delegate void OnRewardRecievedDelegate(int amount, string tag);
