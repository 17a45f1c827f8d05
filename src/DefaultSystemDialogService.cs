/// <summary>
/// Implements the dialog service as a no-op, so every Show call is ignored.
/// </summary>
public class DefaultSystemDialogService : ISystemDialogService
{
    public void Show(MobileSystemDialog mobileSystemDialog)
    {
    }
}
