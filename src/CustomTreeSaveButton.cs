/*
 * Saves the tree of currentController, which CustomTreeSelectSizeObject sets on Awake, then starts
 * loading the level in _levelId through LevelChanger.
 */
using Zenject;
using UnityEngine;

public class CustomTreeSaveButton : AbstractButton
{
    public CustomTreeController currentController;

    [Inject]
    private readonly LevelChanger levelCanger;
    [SerializeField]
    private LevelId _levelId;

    protected override void ButtonAction()
    {
        currentController.SaveTree();
        LoadLevel();
    }

    protected virtual void LoadLevel()
    {
        levelCanger.StartLoadLevel(_levelId, true);
    }
}
