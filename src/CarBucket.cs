/*
 * A drop target in the car trunk that accepts any dragged product. When Push finds its FreeSlots
 * at zero or below, it plays a click and swaps the open sprite for the closed one.
 */
using Analytics;
using UnityEngine;

public class CarBucket : AbstractDragAndDropTarget<DragProductId>
{
    [Zenject.Inject]
    private SoundManager _soundManager;

    [SerializeField]
    private CarTrunkController _carTrunkController;
    [SerializeField]
    private GameObject _openSprite;
    [SerializeField]
    private GameObject _closeSprite;
    public Transform Wp1;
    public Transform Wp2;

    public int FreeSlots;

    public void Push()
    {
        if (FreeSlots <= 0)
        {
            _soundManager.PlaySfx("ui_click");
            _openSprite.SetActive(false);
            _closeSprite.SetActive(true);
        }
    }

    /// <summary>
    /// Every product id is accepted, so any product can be dropped into any bucket.
    /// </summary>
    public override bool Compare(DragProductId id)
    {
        return true;
    }
}
