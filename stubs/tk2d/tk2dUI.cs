// Stand-in for 2D Toolkit's UI input (tk2dUIManager, tk2dUICamera, tk2dUIItem, tk2dUIDragItem,
// tk2dUIScrollableArea, tk2dUIProgressBar). Input really works: each frame the manager reads the
// engine's pointer (touch 0, else the left mouse button), raycasts from the UI camera(s) against the
// items' colliders and sends press/release/click to the tk2dUIItem under the pointer (a click
// also sends SendMessageOnClickMethodName to sendMessageTarget, as wired in the inspector).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for tk2dUIManager: one per game (made on first use, kept across scene loads). In Update:
/// press -> OnDown on the nearest enabled tk2dUIItem hit (the collider's object or a parent); release
/// -> OnUp, OnClick (only if the pointer is still over that item), OnRelease on the pressed item.
/// Rays come from every enabled tk2dUICamera (highest depth first); Camera.main if there is none.
/// </summary>
public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager _instance;
    static readonly List<tk2dUICamera> _cameras = new List<tk2dUICamera>();

    /// <summary>Screen position of the pointer in the latest input update.</summary>
    internal static Vector2 PointerPosition;

    static tk2dUIManager()
    {
        EngineLoop.OnReset += () => { _instance = null; _cameras.Clear(); PointerPosition = Vector2.zero; };
    }

    /// <summary>Raised every frame before presses and releases are sent (drag items follow the pointer here).</summary>
    public event Action OnInputUpdate;

    tk2dUIItem _pressedItem;
    bool _wasHeld;
    bool _usingTouch;

    public static tk2dUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<tk2dUIManager>();
                if (_instance == null) _instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            }
            return _instance;
        }
    }

    public static void RegisterCamera(tk2dUICamera cam)
    {
        if (!_cameras.Contains(cam)) _cameras.Add(cam);
    }

    public static void UnregisterCamera(tk2dUICamera cam)
    {
        _cameras.Remove(cam);
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = this;
        _pressedItem = null;
        _wasHeld = false;
        if (transform.parent == null) DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    /// <summary>The camera that sees <paramref name="control"/>'s layer (the UI camera whose raycast mask has it).</summary>
    public Camera GetUICameraForControl(GameObject control)
    {
        int bit = 1 << control.layer;
        Camera found = null;
        foreach (tk2dUICamera c in _cameras)
        {
            if (c == null || c.HostCamera == null || ((int)c.FilteredMask & bit) == 0) continue;
            if (c.isActiveAndEnabled) return c.HostCamera;
            if (found == null) found = c.HostCamera;
        }
        return found != null ? found : Camera.main;
    }

    void Update()
    {
        bool held, began;
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            _usingTouch = true;
            PointerPosition = t.position;
            began = t.phase == TouchPhase.Began;
            held = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
        }
        else
        {
            if (!_usingTouch || Input.GetMouseButton(0)) PointerPosition = Input.mousePosition;
            began = Input.GetMouseButtonDown(0);
            held = Input.GetMouseButton(0);
            if (held || began) _usingTouch = false;
        }

        bool down = !_wasHeld && (began || held);
        bool up = !held && (_wasHeld || down);
        _wasHeld = held;

        if (OnInputUpdate != null) OnInputUpdate();

        if (down)
        {
            if (_pressedItem != null) ReleasePressed(false);
            _pressedItem = ItemUnderPointer();
            if (_pressedItem != null) _pressedItem.Press();
        }
        if (up && _pressedItem != null)
            ReleasePressed(true);
    }

    void ReleasePressed(bool mayClick)
    {
        tk2dUIItem item = _pressedItem;
        _pressedItem = null;
        if (item == null) return;
        item.Release(mayClick && item.isActiveAndEnabled && ItemUnderPointer() == item);
    }

    tk2dUIItem ItemUnderPointer()
    {
        bool anyCamera = false;
        List<tk2dUICamera> active = _cameras.FindAll(c => c != null && c.isActiveAndEnabled && c.HostCamera != null);
        active.Sort((a, b) => b.HostCamera.depth.CompareTo(a.HostCamera.depth));
        foreach (tk2dUICamera c in active)
        {
            anyCamera = true;
            tk2dUIItem item = Raycast(c.HostCamera, c.FilteredMask);
            if (item != null) return item;
        }
        _cameras.RemoveAll(c => c == null);
        if (anyCamera || _cameras.Count > 0) return null;
        Camera main = Camera.main;
        return main != null ? Raycast(main, main.cullingMask) : null;
    }

    static tk2dUIItem Raycast(Camera cam, int mask)
    {
        Ray ray = cam.ScreenPointToRay(new Vector3(PointerPosition.x, PointerPosition.y, 0f));
        tk2dUIItem best = null;
        float bestDistance = float.PositiveInfinity;
        foreach (RaycastHit hit in Physics.RaycastAll(ray, Mathf.Infinity, mask))
        {
            if (hit.collider == null || hit.distance >= bestDistance) continue;
            for (Transform t = hit.collider.transform; t != null; t = t.parent)
            {
                tk2dUIItem item = t.GetComponent<tk2dUIItem>();
                if (item != null && item.isActiveAndEnabled)
                {
                    best = item;
                    bestDistance = hit.distance;
                    break;
                }
            }
        }
        return best;
    }
}

/// <summary>Stand-in for tk2dUICamera: marks a Camera as a UI input camera with a raycast layer mask.</summary>
public class tk2dUICamera : MonoBehaviour
{
    [SerializeField] LayerMask raycastLayerMask = -1;

    public Camera HostCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The raycast mask limited to the layers the camera renders.</summary>
    public LayerMask FilteredMask
    {
        get { Camera cam = HostCamera; return (int)raycastLayerMask & (cam != null ? cam.cullingMask : -1); }
    }

    void Awake()
    {
        tk2dUIManager.RegisterCamera(this);
    }

    void OnEnable()
    {
        tk2dUIManager.RegisterCamera(this);
        _ = tk2dUIManager.Instance;
    }

    void OnDestroy()
    {
        tk2dUIManager.UnregisterCamera(this);
    }
}

/// <summary>Stand-in for tk2dUIItem: a pressable control (needs a collider) with its input events.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    /// <summary>Inspector wiring: on a click SendMessageOnClickMethodName is sent to this object.</summary>
    public GameObject sendMessageTarget = null;
    public string SendMessageOnClickMethodName = "";

    void OnEnable()
    {
        _ = tk2dUIManager.Instance;
    }

    /// <summary>Down, up, click and release at once, as a tap would (only while enabled).</summary>
    public void SimulateClick()
    {
        if (!enabled) return;
        Press();
        Release(true);
    }

    internal void Press()
    {
        if (OnDown != null) OnDown();
        if (OnDownUIItem != null) OnDownUIItem(this);
    }

    internal void Release(bool click)
    {
        if (OnUp != null) OnUp();
        if (OnUpUIItem != null) OnUpUIItem(this);
        if (click)
        {
            if (OnClick != null) OnClick();
            if (OnClickUIItem != null) OnClickUIItem(this);
            if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
                sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
        }
        if (OnRelease != null) OnRelease();
        if (OnReleaseUIItem != null) OnReleaseUIItem(this);
    }
}

/// <summary>
/// Stand-in for tk2dUIDragItem: while its uiItem is pressed, this transform follows the pointer in
/// the UI camera's world space, keeping the offset from the grab point and its own z.
/// </summary>
public class tk2dUIDragItem : MonoBehaviour
{
    public tk2dUIItem uiItem;

    tk2dUIItem _subscribed;
    tk2dUIManager _manager;
    Vector3 _offset;
    bool _dragging;

    void OnEnable()
    {
        _dragging = false;
        _manager = null;
        if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
        _subscribed = uiItem;
        if (_subscribed == null) return;
        _subscribed.OnDown += ButtonDown;
        _subscribed.OnRelease += ButtonRelease;
    }

    void OnDisable()
    {
        if (_subscribed != null)
        {
            _subscribed.OnDown -= ButtonDown;
            _subscribed.OnRelease -= ButtonRelease;
        }
        _subscribed = null;
        ButtonRelease();
    }

    void ButtonDown()
    {
        if (_dragging) return;
        Camera cam = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
        if (cam == null) return;
        _offset = transform.position - PointerWorld(cam);
        _dragging = true;
        _manager = tk2dUIManager.Instance;
        _manager.OnInputUpdate += UpdatePosition;
    }

    void ButtonRelease()
    {
        if (!_dragging) return;
        _dragging = false;
        if (_manager != null) _manager.OnInputUpdate -= UpdatePosition;
        _manager = null;
    }

    void UpdatePosition()
    {
        if (this == null) { ButtonRelease(); return; }
        Camera cam = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
        if (cam == null) return;
        Vector3 p = PointerWorld(cam) + _offset;
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    Vector3 PointerWorld(Camera cam)
    {
        Vector2 s = tk2dUIManager.PointerPosition;
        return cam.ScreenToWorldPoint(new Vector3(s.x, s.y, transform.position.z - cam.transform.position.z));
    }
}

/// <summary>
/// Stand-in for tk2dUIScrollableArea: Value (0..1) moves contentContainer along the scroll axis by
/// up to ContentLength - VisibleAreaLength; dragging on backgroundUIItem scrolls while enabled.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis }

    [SerializeField] float contentLength = 1f;
    [SerializeField] float visibleAreaLength = 1f;
    public Axes scrollAxes = Axes.XAxis;
    public GameObject contentContainer;
    public tk2dUIItem backgroundUIItem;

    float _percent;
    tk2dUIItem _subscribed;
    tk2dUIManager _manager;
    float _swipeStartValue;
    float _swipeStartPos;

    public float Value
    {
        get { return _percent; }
        set
        {
            _percent = Mathf.Clamp01(value);
            UpdateContentPosition();
        }
    }

    public float ContentLength
    {
        get { return contentLength; }
        set { ChangeLengths(value, visibleAreaLength); }
    }

    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set { ChangeLengths(contentLength, value); }
    }

    /// <summary>Keeps the content where it is (in units) when a length changes.</summary>
    void ChangeLengths(float newContent, float newVisible)
    {
        float offset = Mathf.Max(0f, contentLength - visibleAreaLength) * _percent;
        contentLength = newContent;
        visibleAreaLength = newVisible;
        float range = contentLength - visibleAreaLength;
        Value = range > 0f ? offset / range : 0f;
    }

    void UpdateContentPosition()
    {
        if (contentContainer == null) return;
        float offset = Mathf.Max(0f, (contentLength - visibleAreaLength) * _percent);
        Vector3 p = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.XAxis) p.x = -offset; else p.y = offset;
        contentContainer.transform.localPosition = p;
    }

    void OnEnable()
    {
        _manager = null;
        _subscribed = backgroundUIItem;
        if (_subscribed == null) return;
        _subscribed.OnDown += SwipeStart;
        _subscribed.OnRelease += SwipeEnd;
    }

    void OnDisable()
    {
        if (_subscribed != null)
        {
            _subscribed.OnDown -= SwipeStart;
            _subscribed.OnRelease -= SwipeEnd;
        }
        _subscribed = null;
        SwipeEnd();
    }

    void SwipeStart()
    {
        if (_manager != null) return;
        _swipeStartValue = _percent;
        _swipeStartPos = PointerAlongAxis();
        _manager = tk2dUIManager.Instance;
        _manager.OnInputUpdate += Swipe;
    }

    void SwipeEnd()
    {
        if (_manager == null) return;
        _manager.OnInputUpdate -= Swipe;
        _manager = null;
    }

    void Swipe()
    {
        if (this == null) { SwipeEnd(); return; }
        float range = contentLength - visibleAreaLength;
        if (range <= 0f) return;
        float moved = PointerAlongAxis() - _swipeStartPos;
        Value = _swipeStartValue + (scrollAxes == Axes.XAxis ? -moved : moved) / range;
    }

    /// <summary>Pointer position along the scroll axis in this area's local units.</summary>
    float PointerAlongAxis()
    {
        GameObject control = backgroundUIItem != null ? backgroundUIItem.gameObject : gameObject;
        Camera cam = tk2dUIManager.Instance.GetUICameraForControl(control);
        if (cam == null) return 0f;
        Vector2 s = tk2dUIManager.PointerPosition;
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(s.x, s.y, transform.position.z - cam.transform.position.z));
        Vector3 local = transform.InverseTransformPoint(world);
        return scrollAxes == Axes.XAxis ? local.x : local.y;
    }
}

/// <summary>Stand-in for tk2dUIProgressBar: Value 0..1; an optional scalableBar is scaled along x.</summary>
public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] float percent;
    public Transform scalableBar;

    public float Value
    {
        get { return percent; }
        set
        {
            percent = Mathf.Clamp01(value);
            if (scalableBar != null)
            {
                Vector3 s = scalableBar.localScale;
                scalableBar.localScale = new Vector3(percent, s.y, s.z);
            }
        }
    }
}
