/*
 * Saves the decorated egg's sticker layout and records the show time before the base class changes
 * the level.
 */
using System;
using Zenject;

public class CustomEggSaveConfigButton : LevelChangerButton
{
	[Inject] private CustomEggSceneController _sceneController;

	override protected void LoadLevel()
	{
		GameSettings.LastEggShowTime = DateTime.UtcNow;
		
		_sceneController.SaveStickerConfig();
		base.LoadLevel();
	}
}
