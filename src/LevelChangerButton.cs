using UnityEngine;
using Zenject;

/// <summary>
/// Button that loads the level set in the inspector; subclasses add their steps around LoadLevel.
/// </summary>
public class LevelChangerButton : AbstractButton
{
    [Inject]
    private readonly LevelChanger _levelChanger;
    [SerializeField]
    private LevelId _levelId;

    protected override void ButtonAction()
    {
        LoadLevel();
    }

    protected virtual void LoadLevel()
    {
        _levelChanger.StartLoadLevel(_levelId, true);
    }
}
