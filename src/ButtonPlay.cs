/*
 * Handles the play button: it plays a sound, then picks the next scene from the current gameplay
 * cycle. Any JustCompleted character config loads the minigame transition. Otherwise a cycle of
 * exactly one character sets GameSettings.Character and goes to the shop, and any other count goes
 * to character choice. Subclasses can override LoadLevel and LoadGameplayLevel to change those two
 * targets.
 */
using System.Linq;
using UnityEngine;
using Zenject;

public class ButtonPlay : AbstractButton
{
	[Inject] private readonly LevelChanger levelCanger;
	[Inject] private CycleCharacterConfigHolder _cycleConfig;
	[Inject] private SoundManager _soundManager;
	[Inject] private CycleCharacterConfigHolder _cycleHolder;

	protected override void Action()
	{
		_soundManager.PlaySfx("s_rightInteract1");
		
		ButtonAction();
	}

	protected override void ButtonAction()
	{
		var cycle = _cycleHolder.CurrentGameplayCycle;

		bool isLearningCompleted = false;
		
		
		// The loop does not stop at the first match; any JustCompleted entry sets the flag.
		for (int index = 0; index < cycle.CycleCharactersConfig.Count; index++)
		{
			var characterConfig = cycle.CycleCharactersConfig[index];

			if (characterConfig.State == CycleCharacterConfigState.JustCompleted)
			{
				isLearningCompleted = true;
			}
		}

		StringExtensions.LogEditor(isLearningCompleted.ToString(), Color.magenta);
		
		if (isLearningCompleted == true)
		{
			levelCanger.StartLoadLevel(LevelId.MinigameTransition, true);
			
			return;
		}

		if (_cycleConfig.CurrentGameplayCycle.CycleCharactersConfig.Count == 1)
		{
			var character = _cycleConfig.CurrentGameplayCycle.CycleCharactersConfig.First(); 
			GameSettings.Character = character.Character; 
			LoadGameplayLevel();
		}
		else
		{
			LoadLevel();
		}
	}
	
	protected virtual void LoadLevel()
	{
		levelCanger.StartLoadLevel(LevelId.ChooseCharacter, true);
	}

	protected virtual void LoadGameplayLevel()
	{
		levelCanger.StartLoadLevel(LevelId.Shop, true);
	}
}
