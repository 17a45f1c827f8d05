/*
 * A win popup that, when hidden, loads the minigame transition after the CarTrunk or SnowFigures
 * levels and the character choice screen after any other level. On Start, a coroutine fades the
 * face sprites out, plays a sound and an animation, then fades the faces back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class PopupWin : PopupScreenWindow
{
	[SerializeField]
	private tk2dSpriteAnimator miuAnimation;

	[SerializeField]
	private List<tk2dSprite> faces = new List<tk2dSprite>();

	[Inject]
	private readonly LevelChanger _levelChanger;

	protected override void OnHide(Action callback)
	{
		if (_levelChanger.CurrentLevel == LevelId.CarTrunk
		    || _levelChanger.CurrentLevel == LevelId.SnowFigures)
		{
			_levelChanger.StartLoadLevel(LevelId.MinigameTransition);
		}
		else
		{
			_levelChanger.StartLoadLevel(LevelId.ChooseCharacter);
		}
	}

	private void Start()
	{
		StartCoroutine(ShowMiuMiu());
	}

	private IEnumerator ShowMiuMiu()
	{
		yield return new WaitForSeconds(0.75f);

		faces.ForEach(a => a.SetAlpha(0, 0.2f));

		yield return new WaitForSeconds(0.2f);
		_soundManager.PlaySfx("s_interactWithCharacter1");

		yield return new WaitForSeconds(0.2f);
		miuAnimation.Play("miumiumiu");
		yield return new WaitForSeconds(2.6f);
		// The faces begin fading back 3.75 seconds after Start: 0.75 + 0.2 + 0.2 + 2.6.
		miuAnimation.StopAndResetFrame();
		
		faces.ForEach(a => a.SetAlpha(1, 0.2f));
	}
}
