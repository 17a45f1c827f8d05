/*
 * Runs the logo scene. It caps the frame rate at 60 and starts the store connection. It fades the
 * first logo out after 2 s and the second in after 2.5 s, then loads the main menu. With consent
 * already stored, the menu loads after 5 s; otherwise it asks and loads 1 s after the answer.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class LogoLoadMainMenu : MonoBehaviour
{
	[Inject] LevelChanger _levelChanger;
	[Inject] Advertisment.IAskForConsent _askForConsent;
	
	[SerializeField] tk2dSprite _telbezoLogo;
	[SerializeField] tk2dSprite _catsLogo;
	
	[Inject] Store.IInAppManager _inappManager;

	void Start()
	{
		Application.targetFrameRate = 60;
		
        _telbezoLogo.SetAlpha(1);
		_catsLogo.SetAlpha(0);
        _inappManager.Connection();

        _telbezoLogo.SetAlpha(0, 0.5f).SetEase(Ease.Linear).SetDelay(2f);
        _catsLogo.SetAlpha(1, 0.5f).SetEase(Ease.Linear).SetDelay(2.5f);
		
		if(_askForConsent.ConsentExists)
			Invoke("LoadMainMenu",5f);
		else
		{
			_askForConsent.OnConsentAnswer += ConsentAnswerHandler;
			
			_askForConsent.Ask();
			StringExtensions.LogEditor("Ask", Color.white);
		}
	}
	
	void LoadMainMenu()
	{
		_levelChanger.StartLoadLevel(LevelId.MainMenu, false);
	}
	
	void ConsentAnswerHandler(bool result)
	{
		_askForConsent.OnConsentAnswer -= ConsentAnswerHandler;
		Invoke("LoadMainMenu",1f);
	}
}
