/*
 * Drives the figure choice and painting screen. It spawns the player, pans the camera between the
 * choice view and a focused view at x 30, and reacts to purchases and ad closes by unlocking
 * figures and starting the selected figure's painting. Figure sets SelectedFigure on tap and calls
 * back into MoveCamera, CompleteOneFigure and Finish, while ButtonBackToFigureChoose calls Exit.
 * Timings for two stages are sent to analytics once per device through PlayerPrefs flags.
 */
using System.Collections.Generic;
using Advertisment;
using Analytics;
using Store;
using DG.Tweening;
using GameMechanicsStorage;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

public class FigureGameController : MonoBehaviour
{
    [SerializeField]
    private List<Figure> _nodeGraphs;
    [SerializeField]
    private Transform _camera;
    [SerializeField]
    private ButtonBackToFigureChoose _btnBack;
    [SerializeField]
    private tk2dUICamera _uiCamera;
    [SerializeField]
    private PlayerSpawner _spawner;

    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private InAppController _inAppController;
    [Inject]
    private AdvertismentController _advertismentController;
    [Inject]
    private InAppDictionary _inAppDictionary;
    [Inject] 
    private SoundManager _soundManager;

    [Inject] 
    private IAnalyticsService _analyticsService;
    [Inject]
    private AppTimeCounterService _appTimeCounterService;

    /// <summary>
    /// Set by the rewarded ad's reward callback. It is cleared in Awake and by SetReward when a
    /// figure with status Ads is tapped.
    /// </summary>
    private bool _advertismentRewardRecieved;
    private float _startCameraPosition;
    private float _timeStartGame;

    private const float EndCameraPosition = 30f;
    private const float CameraDuration = 1f;

    [SerializeField]
    [CanBeNull]
    public Figure SelectedFigure;

    /// <summary>
    /// If any in-app product has been bought, every figure is unlocked before the choice screen is
    /// used.
    /// </summary>
    private void Awake()
    {
        _spawner.Spawn();
        SetReward();
        _startCameraPosition = _camera.position.x;
        if (_inAppDictionary.IsAnyPurchased())
        {
            _nodeGraphs.ForEach(obj => obj.UnlockFigure());
        }
    }

    private void Start()
    {
        _analyticsService.LogEvent("GAME", new List<string> { "start_L_5" });
        _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
        _nodeGraphs.ForEach(obj => obj.HideGraph());
        _soundManager.StopSoundGroup(SoundGroup.Voice);
        _soundManager.PlayVoice("v_showFigures_choose");
        // The choice tutorial voice plays first after 5 s and then every 10 s, but not while a
        // popup is open.
        InvokeRepeating("TicketTutorial", 5, 10);
    }

    private void TicketTutorial()
    {
        if (!_popupManager.IsAnyPopupsOpened)
        {
            _soundManager.StopSoundGroup(SoundGroup.Voice);
            _soundManager.PlayVoice("v_t_showFigures_choose");
        }
    }

    /// <summary>
    /// All hulls, the UI camera and the back button are disabled during the 1 s pan so nothing can
    /// be tapped mid-move. OnComplete brings them back. Focusing stops the choice tutorial and
    /// flips the back button to its back state, while returning restarts the tutorial.
    /// </summary>
    public void MoveCamera(bool isFocus)
    {
        _nodeGraphs.ForEach(graph => graph.Hull.enabled = false);
        if (isFocus)
        {
            CancelInvoke("TicketTutorial");
            _btnBack.SwitchToBack();
        }
        else
        {
            _soundManager.StopSoundGroup(SoundGroup.Voice);
            _soundManager.PlayVoice("v_showFigures_choose");
            InvokeRepeating("TicketTutorial", 5, 10);
        }
        _uiCamera.gameObject.SetActive(false);
        _btnBack.gameObject.SetActive(false);
        _camera.DOMoveX(isFocus ? EndCameraPosition : _startCameraPosition, CameraDuration).OnComplete(() =>
        {
            _btnBack.gameObject.SetActive(true);
            _uiCamera.gameObject.SetActive(true);
            _soundManager.StopSoundGroup(SoundGroup.Voice);
            if (isFocus)
            {
                _soundManager.PlayVoice("v_snowFigures_start");
                // Reaching the focused view closes the stage 5 timing and restarts the timer that
                // stage 6 measures from.
                SendEndGame5();
            }
            _nodeGraphs.ForEach(graph => graph.Hull.enabled = true);
        });
    }

    /// <summary>
    /// Requires SelectedFigure to be set. The camera starts returning before painting is broken
    /// off.
    /// </summary>
    public void Exit()
    {
        MoveCamera(false);
        SelectedFigure.BreakPaint();
    }

    /// <summary>
    /// Timeline: music stops at 1 s, the win track plays at 1.5 s and the win popup opens at 2 s.
    /// Music stops again at 4 s and the theme resumes at 6 s. The UI camera is hidden for the whole
    /// sequence.
    /// </summary>
    public void Finish(float durationBeforePopup)
    {
        SendEndGame6();
        _uiCamera.gameObject.SetActive(false);
        Invoke("StopMusic", 1f);
        Invoke("PlayWinMusic", 1.5f);
        Invoke("StopMusic", 4f);
        Invoke("ContiniuMusic", 6f);
        Invoke("ShowFinishPopup", 2);
    }

    private void StopMusic()
    {
        _soundManager.StopSoundGroup(SoundGroup.Music);
    }

    private void PlayWinMusic()
    {
        _soundManager.PlayMusic("s_collectedLastItem1");
    }

    private void ContiniuMusic()
    {
        _soundManager.StopSoundGroup(SoundGroup.Music);
        _soundManager.PlayMusic("b_theme1");
    }

    /// <summary>
    /// CreatedFigureIndex is written only when the selected figure is in the list. Without a
    /// selection, for example from the cheat button, the previously stored index stays.
    /// </summary>
    public void ShowFinishPopup()
    {
        for (int i = 0; i < _nodeGraphs.Count; i++)
        {
            if (_nodeGraphs[i] == SelectedFigure)
            {
                PlayerPrefs.SetInt("CreatedFigureIndex", i);
                break;
            }
        }
        PlayerPrefs.SetInt("TransitionLevel", 2);
        PlayerPrefs.SetInt("IsCompleteMiniCycle", 1);
        _popupManager.ShowPopup(PopupId.Win);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Any purchase unlocks every figure, but painting starts only if a figure had been tapped.
    /// </summary>
    private void PurchaseSuccesses(InAppProduct inappProduct)
    {
        _nodeGraphs.ForEach(obj => obj.UnlockFigure());
        if (SelectedFigure != null)
        {
            _analyticsService.LogEvent("GAME", new List<string> { "start_L_6" });
            MoveCamera(true);
            SelectedFigure.StartPaint();
        }
    }

    private void RewardRecieved(int amount, string tag)
    {
        _advertismentRewardRecieved = true;
    }

    /// <summary>
    /// Closing an interstitial always qualifies, while closing a rewarded ad qualifies only after
    /// the reward callback. Only the selected figure is unlocked.
    /// </summary>
    private void AdvertismentClose(AdType adType)
    {
        if (adType == AdType.Interstitial || _advertismentRewardRecieved)
        {
            if (SelectedFigure != null)
            {
                _analyticsService.LogEvent("GAME", new List<string> { "start_L_6" });
                SelectedFigure.UnlockFigure();
                MoveCamera(true);
                SelectedFigure.StartPaint();
            }
        }
    }

    public void SetReward()
    {
        _advertismentRewardRecieved = false;
    }

    /// <summary>
    /// These subscriptions are paired with the removals in OnDisable, so the controller gets no
    /// callbacks while disabled.
    /// </summary>
    private void OnEnable()
    {
        _inAppController.OnPurchaseSuccesses += PurchaseSuccesses;
        _advertismentController.OnRewardRecieved += RewardRecieved;
        _advertismentController.OnClosed += AdvertismentClose;
    }

    private void OnDisable()
    {
        _inAppController.OnPurchaseSuccesses -= PurchaseSuccesses;
        _advertismentController.OnRewardRecieved -= RewardRecieved;
        _advertismentController.OnClosed -= AdvertismentClose;
    }

    /// <summary>
    /// Requires the spawner to have spawned the player in Awake.
    /// </summary>
    public void CompleteOneFigure()
    {
        _spawner.PlayerOnScene.StandHappy(true);
    }

    /// <summary>
    /// The PlayerPrefs flag limits the event to the first time on this device, but the timer is
    /// reset on every call.
    /// </summary>
    public void SendEndGame5()
    {
        if (PlayerPrefs.GetInt("Time_to_finish_L_5") == 0)
        {
            PlayerPrefs.SetInt("Time_to_finish_L_5", 1);
            _analyticsService.LogEvent("GAME",
                new List<string>
                {
                    "Time_to_finish_L_5",
                        _appTimeCounterService.GetTimeStringForAnalytics((_appTimeCounterService.CurrentSessionTimer - _timeStartGame))
                });
        }
        _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
    }

    public void SendEndGame6()
    {
        if (PlayerPrefs.GetInt("Time_to_finish_L_6") == 0)
        {
            PlayerPrefs.SetInt("Time_to_finish_L_6", 1);
            _analyticsService.LogEvent("GAME",
                new List<string>
                {
                    "Time_to_finish_L_6",
                        _appTimeCounterService.GetTimeStringForAnalytics((_appTimeCounterService.CurrentSessionTimer - _timeStartGame))
                });
        }
    }
}
