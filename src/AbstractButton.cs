/*
 * Turns the base class's touch callbacks into button hooks. A completed touch plays the "ui_click"
 * effect when enabled and a sound manager was injected, then runs ButtonAction.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof (BoxCollider))]
public abstract class AbstractButton : AbstractToucheObject
{
	[InjectOptional]
    protected readonly SoundManager SoundManager;

	[SerializeField] private bool _touchSound = true;

	/// <summary>
	/// Runs ButtonAction directly, with no click sound.
	/// </summary>
	public void SimulateClick()
	{
		ButtonAction();
	}

	protected override void Presed()
	{
		ButtonPressed();
	}

	protected override void Action()
	{
		if (_touchSound && SoundManager != null)
			SoundManager.PlaySfx("ui_click");

		ButtonAction();
	}

	protected override void Released()
	{

    }

	protected virtual void ButtonPressed()
	{

    }

	protected virtual void ButtonAction()
	{

    }
}
