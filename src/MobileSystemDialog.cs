/// <summary>
/// Plain data for a system dialog: title, body, buttons and an optional dismiss callback. Each
/// button holds a label and an optional callback that Action runs only when present, so with a null
/// callback Action does nothing. MobileSystemDialogService.Show ignores null and otherwise stores
/// the dialog as the current one, replacing any injected or earlier value.
/// </summary>
public class MobileSystemDialog
{
	public string TitleText { get; private set; }
	public string BodyText { get; private set; }
	public System.Collections.Generic.List<MobileSystemDialogButton> Buttons { get; private set; }
	public System.Action OnDissmiss { get; private set; }

	public MobileSystemDialog(string titleText, string bodyText, System.Collections.Generic.List<MobileSystemDialogButton> buttons, System.Action onDissmiss = null) {
		TitleText = titleText;
		BodyText = bodyText;
		Buttons = buttons;
		OnDissmiss = onDissmiss;
	}
}

public class MobileSystemDialogButton
{
	public string ButtonLabel;
	private System.Action _action;

	public MobileSystemDialogButton(string buttonLabel, System.Action action = null) {
		ButtonLabel = buttonLabel;
		_action = action;
	}

	public void Action() {
		if (_action != null) {
			_action();
		}
	}
}

public class MobileSystemDialogService : UnityEngine.MonoBehaviour
{
	[Zenject.Inject] private MobileSystemDialog _currentDialog;

	public void Show(MobileSystemDialog mobileSystemDialog) {
		if (mobileSystemDialog == null)
			return;
		_currentDialog = mobileSystemDialog;
	}
}
