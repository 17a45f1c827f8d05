/*
 * Character choice button on a shelf. ActivateButton sets the category and character and enables
 * the collider, and every enable turns the collider off again. A click on a free character selects
 * it at once. Any other status must first pass an internet check before SelectCharacter runs,
 * which reads the status again and then starts the shop level or shows the purchase popup.
 */
using Analytics;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Zenject;
using Shopping.Character;
using Shopping.Categories;


public class ChooseCharacterShelfChooseCharacterButton : AbstractButton
{
    [Inject]
    private LevelChanger _levelChanger;

    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private CharacterConfigHolder _characterHolder;

    [Inject]
    private SoundManager _soundManager;

    [Inject]
    private IInternetConnection _internetConnection;

    private GameplayCharacterController _characterOnScene;
    private CategoryIDs _shelfCategory;
    private CharacterID _character;
    [Inject] private AppTimeCounterService _appTimeCounterService;
    [Inject] protected readonly IAnalyticsService _analyticsService;
    
    private float _timeStartGame;

    private void Start()
    {
        // Marks the start of the timed span that SendEndGame1 reports.
        _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
    }
    
    private void SendEndGame1()
    {
        // GetInt gives 0 for a missing key, so the analytics event is sent only once, while the
        // timer is reset on every call.
        if (PlayerPrefs.GetInt("Time_to_finish_L_1") == 0)
        {
            PlayerPrefs.SetInt("Time_to_finish_L_1", 1);
            _analyticsService.LogEvent("GAME", new System.Collections.Generic.List<string>
            {
                "Time_to_finish_L_1",
                _appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)
            });
        }

        _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
    }
    
    protected override void ButtonAction()
    {
        var status = _characterHolder.Status(_character);
        if (status == CharacterStatus.Free)
        {
            SelectCharacter();
        }
        else
        {
            // Only a success callback is given; on success, SelectCharacter runs 0.02 s later
            // through Invoke, by name.
            _internetConnection.CheckConnection(() =>
            {
                Invoke("SelectCharacter", 0.02f);
            }, null, LostInternetMessage.transition);
        }
    }

    private void SelectCharacter()
    {
        // The status is read again because it may have changed during the connection check.
        var status = _characterHolder.Status(_character);

        if (status == CharacterStatus.Free)
        {
            _soundManager.PlaySfx("s_rightInteract1");
            GameSettings.Character = _character;
            GameSettings.StartShelfCategory = _shelfCategory;
            SendEndGame1();
            _levelChanger.StartLoadLevel(LevelId.Shop, true);
        }
        else if (status == CharacterStatus.Ads)
        {
            // Ads and InApp open the same popup and differ only in the purpose value; SendEndGame1
            // is passed to the popup as an Action.
            _popupManager.ShowPopup(PopupId.BuyFullVersion, null, _shelfCategory, _character, _characterOnScene,
                PopupPuppose.CharacterBuyAndReward, new System.Action(SendEndGame1));
        }
        else if (status == CharacterStatus.InApp)
        {
            _popupManager.ShowPopup(PopupId.BuyFullVersion, null, _shelfCategory, _character, _characterOnScene,
                PopupPuppose.CharacterBuy, new System.Action(SendEndGame1));
        }

        // This runs for every status: the button moves to world Y 2 over 10 s and then snaps to
        // its local origin.
        transform.DOMoveY(2, 10f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            transform.DOLocalMove(new Vector3(0, 0, 0), 0);
        });
    }

    /// <summary>
    /// Routes the base click handler to ButtonAction.
    /// </summary>
    protected override void Action()
    {
        ButtonAction();
    }

    public void ActivateButton(CategoryIDs shelfCategory, CharacterID character, GameplayCharacterController characterOnScene)
    {
        _characterOnScene = characterOnScene;
        _shelfCategory = shelfCategory;
        _character = character;
        Collider.enabled = true;
    }

    public void DeactivateButton()
    {
        Collider.enabled = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The button stays unclickable after each enable until ActivateButton is called.
        DeactivateButton();
    }
}
