namespace GameMechanicsStorage.PointsConnection
{
    /// <summary>
    /// none = 0 is the state before Init, so the first refresh to inactive still applies its look.
    /// </summary>
    public enum PointsConnectionSegmentState
    {
        none = 0,
        inactive = 1,
        waitingForConnect = 2,
        connected = 3
    }
}
