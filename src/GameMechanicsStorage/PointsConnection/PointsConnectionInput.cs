/*
 * Feeds pointer input to a points-connection set. While the UI item is held, each frame moves the
 * active segment's line to the pointer's world position and raycasts under the pointer, passing
 * any segment it hits to the set. Releasing collapses the line.
 */
using UnityEngine;

namespace GameMechanicsStorage.PointsConnection
{
    public class PointsConnectionInput : MonoBehaviour
    {
        [SerializeField]
        private tk2dCamera _camera;

        [SerializeField]
        private LayerMask _layerMask;

        [SerializeField]
        private tk2dUIItem _uiItem;

        [SerializeField]
        private PointsConnectionSet _strokeSet;

        private bool _isPressed;

        private void OnEnable()
        {
            _uiItem.OnDown += OnPress;
            _uiItem.OnUp += OnUp;
        }

        private void OnDisable()
        {
            _uiItem.OnDown -= OnPress;
            _uiItem.OnUp -= OnUp;
        }

        private void OnPress()
        {
            // A repeated down is ignored, so only one press is tracked at a time.
            if (_isPressed) return;

            _isPressed = true;
            _strokeSet.SetDrawingPos(_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition));
        }
        private void OnUp()
        {
            if (!_isPressed) return;

            _strokeSet.ReleaseDrawing();
            _isPressed = false;
        }

        private void Update()
        {
            if (!_isPressed) return;

            _strokeSet.SetDrawingPos(_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition));

            var worldRay = _camera.ScreenCamera.ScreenPointToRay(Input.mousePosition);
            // Every hit on the masked layers is checked, and the set ignores any segment that is
            // not the next expected one, so hit order does not matter.
            var hits = Physics.RaycastAll(worldRay, Mathf.Infinity, _layerMask);

            if (hits.IsNullOrEmpty()) return;

            foreach (var hit in hits)
            {
                var segment = hit.collider.GetComponent<PointsConnectionSegment>();
                if (segment != null)
                {
                    _strokeSet.Connect(segment);
                }
            }
        }
    }
}
