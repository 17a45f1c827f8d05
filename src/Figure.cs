/*
 * A tappable figure on the figure choice screen. Its inspector status decides what a tap does:
 * start painting, open a purchase popup, or open a purchase-or-reward popup. Painting walks
 * through the PointsConnectionSet list one set at a time and subscribes only to the active set's
 * events. Each completed set notifies FigureGameController. When all sets are complete, the result
 * sprites are shown and the controller's finish sequence starts.
 */
using System.Collections.Generic;
using GameMechanicsStorage;
using GameMechanicsStorage.PointsConnection;
using Analytics;
using UnityEngine;
using Zenject;

public class Figure : AbstractButton
{
    [Inject]
    private readonly PopupManager _popupManager;

    [Inject]
    private IAnalyticsService _analyticsService;

    [SerializeField]
    private List<PointsConnectionSet> _nodeGraph;
    [SerializeField]
    private List<tk2dSprite> _result;
    [SerializeField]
    private List<GameObject> _statusBubble;
    [SerializeField]
    private FigureStatus _iApStatus;
    [SerializeField]
    private FigureGameController _figureController;

    private PointsConnectionSet _selectedSet;
    /// <summary>
    /// The figure's BoxCollider. FigureGameController disables it during camera pans to block taps.
    /// </summary>
    public BoxCollider Hull;

    protected override void Awake()
    {
        base.Awake();
        Hull = GetComponent<BoxCollider>();
        // Bubble i is active only when the status enum value equals i + 2, so enum values below 2
        // show no bubble.
        for (int i= 0; i < _statusBubble.Count; i++)
        {
            _statusBubble[i].SetActive(((int)_iApStatus) == (i+2));
        }
        _result.ForEach(obj =>
        {
            obj.gameObject.SetActive(false);
            obj.SetAlpha(0f, 0f, null);
        });
    }

    protected override void ButtonAction()
    {
        CheckForState();
    }

    private void CheckForState()
    {
        // The figure is recorded as selected before any branch, so the purchase and ad callbacks
        // in FigureGameController know which figure to open.
        _figureController.SelectedFigure = this;
        switch (_iApStatus)
        {
            case FigureStatus.Ads:
                // The reward flag is cleared first so that only a reward earned after this tap
                // counts.
                _figureController.SetReward();
                _popupManager.ShowPopup(PopupId.BuyFullVersion, null, PopupPuppose.FigureBuyAndReward);
                break;
            case FigureStatus.Free:
                _figureController.MoveCamera(true);
                _analyticsService.LogEvent("GAME", new List<string> { "start_L_6" });
                StartPaint();
                break;
            case FigureStatus.InApp:
                _popupManager.ShowPopup(PopupId.BuyFullVersion, null, PopupPuppose.FigureBuy);
                break;
        }
    }

    public void HideGraph()
    {
        _nodeGraph.ForEach(obj => obj.gameObject.SetActive(false));
    }

    /// <summary>
    /// Activates only the first incomplete set and then returns. Every call schedules another
    /// repeating TutorialSound, first after 6 s and then every 11 s, and these repeat until a
    /// CancelInvoke stops them.
    /// </summary>
    public void StartPaint()
    {
        InvokeRepeating("TutorialSound", 6f, 11);
        for (int i = 0; i < _nodeGraph.Count; i++)
        {
            if (!_nodeGraph[i].IsComplete)
            {
                _selectedSet = _nodeGraph[i];
                _selectedSet.gameObject.SetActive(true);
                _selectedSet.StartStroking();
                _selectedSet.OnSetCompleted += SetCompletedHandler;
                _selectedSet.OnSegmentConnected += SegmentConnectedHandler;
                return;
            }
        }
        "Fuck...".LogEditor(Color.red);
    }

    private void TutorialSound()
    {
        if (!_popupManager.IsAnyPopupsOpened)
        {
            SoundManager.StopSoundGroup(SoundGroup.Voice);
            SoundManager.PlayVoice("v_t_snowFigures_gameplay");
        }
    }

    /// <summary>
    /// Handlers are removed from the finished set before StartPaint subscribes to the next one, so
    /// a finished set no longer calls into this figure.
    /// </summary>
    private void SetCompletedHandler()
    {
        SoundManager.PlaySfx("s_rightInteract1");
        _selectedSet.gameObject.SetActive(false);
        _selectedSet.OnSetCompleted -= SetCompletedHandler;
        _selectedSet.OnSegmentConnected -= SegmentConnectedHandler;
        CheckUnCompleteGrapth();
    }

    private void SegmentConnectedHandler()
    {
        // Any connected segment cancels all pending tutorial voices. The next StartPaint schedules
        // them again.
        CancelInvoke("TutorialSound");
        SoundManager.PlaySfx("ui_click");
    }

    /// <summary>
    /// Runs after each finished set. It makes the character happy, then either moves on to the next
    /// incomplete set with the half-way voice or finishes the figure.
    /// </summary>
    private void CheckUnCompleteGrapth()
    {
        _figureController.CompleteOneFigure();
        bool isFindNotCoomplete = false;
        for (int i = 0; i < _nodeGraph.Count; i++)
        {
            if (!_nodeGraph[i].IsComplete)
            {
                isFindNotCoomplete = true;
            }
        }

        if (isFindNotCoomplete)
        {
            StartPaint();
            SoundManager.StopSoundGroup(SoundGroup.Voice);
            SoundManager.PlayVoice("v_snowFigures_half");
        }
        else
        {
            FinishPainting();
        }
    }

    private void FinishPainting()
    {
        SoundManager.StopSoundGroup(SoundGroup.Voice);
        SoundManager.PlayVoice("v_snowFigures_end");
        _figureController.Finish(2);
        _result.ForEach(obj =>
        {
            obj.gameObject.SetActive(true);
            obj.SetAlpha(1.0f, 0.5f);
        });
        _nodeGraph.ForEach(obj => obj.gameObject.SetActive(false));
    }

    /// <summary>
    /// Needs a set already chosen by StartPaint. It stops stroking and unsubscribes, so a later
    /// StartPaint resumes at the first set that is still incomplete.
    /// </summary>
    public void BreakPaint()
    {
        _selectedSet.ToString().LogEditor(Color.blue);
        _selectedSet.StopStroking();
        _selectedSet.OnSetCompleted -= SetCompletedHandler;
        _selectedSet.OnSegmentConnected -= SegmentConnectedHandler;
        _selectedSet.gameObject.SetActive(false);
        CancelInvoke("TutorialSound");
    }

    /// <summary>
    /// Destroys the bubbles, empties their list and marks the figure Free, so the next tap goes
    /// straight to painting.
    /// </summary>
    public void UnlockFigure()
    {
        _statusBubble.ForEach(obj => Destroy(obj.gameObject));
        _statusBubble.Clear();
        _iApStatus = FigureStatus.Free;
    }
}
