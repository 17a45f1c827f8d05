/*
 * Switches one button between a home state and a back state in the figure game. In the home state
 * a tap may show an interstitial ad and then loads the main menu. In the back state a tap calls
 * FigureGameController.Exit to leave the focused figure, and the button returns to home.
 */
using UnityEngine;

public class ButtonBackToFigureChoose : AbstractButton
{
    [Zenject.Inject]
    private LevelChanger _levelChanger;

    [Zenject.Inject]
    private AdvertismentController _advertismentController;

    [Zenject.Inject]
    private Store.InAppDictionary _inappDictionary;
    [SerializeField]
    private FigureGameController _figureGame;
    [SerializeField]
    private tk2dSprite _backSprite;
    [SerializeField]
    private tk2dSprite _homeSprite;
    [SerializeField]
    private bool _isHome;

    /// <summary>
    /// The button always starts in the home state, whatever _isHome holds in the inspector.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SwitchToHome();
    }

    protected override void ButtonAction()
    {
        if (_isHome)
        {
            WelcomeHomeAAA();
        }
        else
        {
            SwitchToHome();
            _figureGame.Exit();
        }
    }

    private void WelcomeHomeAAA()
    {
        // Players who bought any in-app product never see the interstitial, and for others it
        // shows only when one is ready. The main menu load runs in every case.
        var isAnyPurchasd = _inappDictionary.IsAnyPurchased();
        if (!isAnyPurchasd  && _advertismentController.IsAvailable(Advertisment.AdType.Interstitial))
        {
            _advertismentController.Show(Advertisment.AdType.Interstitial, string.Empty);
        }

        _levelChanger.StartLoadLevel(LevelId.MainMenu, true);
    }

    private void SwitchToHome()
    {
        _backSprite.gameObject.SetActive(false);
        _homeSprite.gameObject.SetActive(true);
        _isHome = true;
    }

    public void SwitchToBack()
    {
        _backSprite.gameObject.SetActive(true);
        _homeSprite.gameObject.SetActive(false);
        _isHome = false;
    }
}
