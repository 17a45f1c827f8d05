using UnityEngine;

/// <summary>
/// Sits on the popup camera prefab beside the camera it exposes; popups fit and anchor to it.
/// </summary>
public class PopupCamera : MonoBehaviour
{
    private tk2dCamera _tk2dCamera;
    private Camera _camera;

    public tk2dCamera Tk2dCamera
    {
        get
        {
            if (_tk2dCamera == null) _tk2dCamera = GetComponentInChildren<tk2dCamera>(true);
            return _tk2dCamera;
        }
    }

    public Camera Camera
    {
        get
        {
            if (_camera == null) _camera = GetComponentInChildren<Camera>(true);
            return _camera;
        }
    }
}
