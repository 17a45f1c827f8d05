/// <summary>
/// Ids of the outside services. The studio's own key and store page are not part of these sources,
/// so both are left empty here.
/// </summary>
public static class ServicesIds
{
    public const string AppodealApiKey = "";
    public const string PublucherURL = "";
}
