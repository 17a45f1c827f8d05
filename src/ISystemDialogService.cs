/// <summary>
/// Shows a given MobileSystemDialog through a single method.
/// </summary>
public interface ISystemDialogService
{
    void Show(MobileSystemDialog mobileSystemDialog);
}
