using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Shopping;
using Shopping.Config;
using UnityEngine;

/// <summary>
/// A draggable product that goes into one of the car trunk buckets and tweens through two waypoints
/// before landing.
/// </summary>
public class DragProduct : GameDragAndClickItem<DragProductId, CarBucket>
{
    private CarTrunkController _carTrunkController;
    public bool InBucket = false;


    [SerializeField]
    private List<tk2dSprite> _sprites;

    public void FindSprites()
    {
        _sprites = transform.GetComponentsInChildren<tk2dSprite>().ToList();
    }

    private void SendToRandom()
    {
        "SendToRandom".LogEditor(Color.yellow);
        int rnd = 0;
        // Starts at bucket 0 and rerolls until a bucket has a free slot, so this loops forever if
        // every bucket is full.
        while (_carTrunkController.CarBuckets[rnd].FreeSlots == 0)
        {
            rnd = Random.Range(0, _carTrunkController.CarBuckets.Count);
        }

        RightAction(_carTrunkController.CarBuckets[rnd]);
    }


    #region Overrides

    /// <summary>
    /// Must run before any drag so the trunk controller is set and the return position is captured
    /// from the current transform.
    /// </summary>
    public void Init(CarTrunkController carTrunkController)
    {
        _carTrunkController = carTrunkController;
        _originPos = transform.position;
    }


    protected override void GoToOriginPos()
    {
        transform.DOMove(_originPos, .3f);
    }

    protected override void RightAction(CarBucket target)
    {
        // Products are locked for the whole two-step tween and only unlocked after Push, so a
        // second drop can't start mid-flight.
        _carTrunkController.LockProducts(true);
        if (target == null) return;
        // A full bucket doesn't reject the product; it redirects it to another bucket that still
        // has room.
        if (target.FreeSlots <= 0)
        {
            SendToRandom();
            return;
        }

        InBucket = true;
        Collider.enabled = false;
        "RightAction".LogEditor(Color.green);
        // The slot is claimed before the tween starts, so the count is already correct when the
        // fullness checks below run.
        target.FreeSlots -= 1;
        _carTrunkController.HalfCompareSlots();
        // Negative X keeps the sprite mirrored while it shrinks, first to 0.9 and then to 0.5.
        transform.DOScale(new Vector3(-.9f, .9f, .9f), .25f);
        transform.DOMove(target.Wp1.transform.position, .3f).OnComplete((() =>
        {
            transform.DOScale(new Vector3(-.5f, .5f, .5f), .4f);
            transform.DOMove(target.Wp2.transform.position, .3f).OnComplete((() =>
            {
                target.Push();
                _carTrunkController.LockProducts(false);
            }));
        }));
        _carTrunkController.CheckAllokFull();
    }

    protected override void WrongAction()
    {
        _carTrunkController.BadSound();
        "Wrong".LogEditor(Color.yellow);
    }

    public void Hide(float startAlpha, float delay)
    {
        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(startAlpha);
        }
        
        // Alpha is set to startAlpha right away, then faded to zero over delay seconds from a
        // callback.
        DOTween.Sequence().AppendCallback((() =>
        {
            _sprites.ForEach((obj => { obj.SetAlpha(0, delay); }));
        })).Play();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        
        // Every sprite is forced to alpha 0 first so the 0.25 second fade always starts from fully
        // transparent.
        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(0);
        }
        
        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(1,.25f);
        }
    }
    #endregion
}
