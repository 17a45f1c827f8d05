using UnityEngine;
using Zenject;

/// <summary>
/// Reloads the current transition stage without forcing a progress save.
/// </summary>
public class TransitionCheatButton : AbstractButton
{
    [Inject]
    private LevelChanger _levelChanger;

    protected override void ButtonAction()
    {
        Jump();
    }

    void Jump()
    {
        // An unknown TransitionLevel value does nothing.
        switch (PlayerPrefs.GetInt("TransitionLevel"))
        {
            case 0:
                _levelChanger.StartLoadLevel(LevelId.CarTrunk, forceProgressSave:false);
                break;
            case 1:
                _levelChanger.StartLoadLevel(LevelId.SnowFigures, forceProgressSave:false);
                break;
            case 2:
                _levelChanger.StartLoadLevel(LevelId.ChooseCharacter, forceProgressSave:false);
                break;
        }
      
    }

    private void Update()
    {
       
    }
}
