/*
 * Makes a sticker that can be dragged onto the custom egg. Start records its original parent and
 * position and locks paid stickers until any purchase exists. On drop, FindTarget first casts
 * straight rays, then wider sphere casts, from every raycast point. If every ray hits the egg, the
 * sticker attaches. If every sphere cast hits, the egg nudges it closer and triggers another
 * check. Otherwise the sticker detaches and a failure sound plays.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics;
using DG.Tweening;
using Store;
using UnityEngine;
using Zenject;

public class CustomEggSticker : AbstractDragAndDropItem<int, CustomEggEggController>
{
	[SerializeField, Inject] private InAppController _inappController;
	[SerializeField, Inject] private InAppDictionary _inappDictionary;
	[SerializeField, Inject] private LevelChanger _levelChanger;
	[SerializeField, Inject] private SoundManager _soundManager;
	private const string rightAction = "s_rightInteract1";
	private const string badAction = "s_badInteract1";
	
	[SerializeField] private EasterEggStickerID _stickerId;
	[SerializeField] private tk2dSprite _sprite;
	[SerializeField] private List<Transform> _raycastPoints;
	[SerializeField] private bool _paid;

	private CustomEggEggController _stickeredEgg;
	private bool _stickerAdded;
	private float _spherecastRadius;
	private bool _isUnlocked => _inappDictionary.IsAnyPurchased();
	
	protected override Vector3 GetOriginPos()
	{
		return _originPos;
	}

	private Transform _originParent;
	private Vector3 _originPos;
	public EasterEggStickerID StickerId => _stickerId;

	private void Start()
	{
		_originParent = transform.parent;
		_originPos = transform.localPosition;
		// The sphere radius is 20% of the sprite's larger bound side. Bounds of 2 by 1 give a
		// radius of 0.4.
		_spherecastRadius = Mathf.Max(_sprite.CurrentSprite.GetBounds().size.x ,_sprite.CurrentSprite.GetBounds().size.y) * 0.2f;
		
		// A paid sticker stays faded and undraggable until IsAnyPurchased reports a purchase.
		if(_paid && !_isUnlocked)
		{
			_sprite.SetAlpha(0.2f);
			DragEnabled = false;
		}
	}

	protected override bool FindTarget()
	{
		var findTarget = true;

		CustomEggEggController target = null;
		_raycastPoints.ForEach(raycastPoint =>
		{
			// Once any point misses, the remaining points are skipped.
			if(!findTarget)
				return;

			// Every point must find the egg along positive z for a full placement, and the target
			// is the first egg found.
			var raycast = Physics.RaycastAll(raycastPoint.position, Vector3.forward).ToList();
			var egg = raycast.Select(obj => obj.collider.GetComponentInParent<CustomEggEggController>()).Where(obj2 => obj2 != null).ToList();
			if(findTarget && egg.IsNullOrEmpty())
				findTarget = false;
			
			if(target == null && !egg.IsNullOrEmpty())
				target = egg.First();
		});
		
		if(findTarget)
		{
			_soundManager.PlaySfx(rightAction, string.Empty);
            OnTargetPlace(target);
            return findTarget;
		}
		
		findTarget = true;
		_raycastPoints.ForEach(raycastPoint =>
		{
			if(!findTarget)
				return;
			
			// The sticker's own collider, under it when it sits on the egg, doesn't count.
			var raycast = Physics.SphereCastAll(raycastPoint.position, _spherecastRadius, Vector3.forward).Where(obj => obj.collider != Collider).ToList();
			var egg = raycast.Select(obj => obj.collider.GetComponentInParent<CustomEggEggController>()).Where(obj2 => obj2 != null).ToList();
			if(findTarget && egg.IsNullOrEmpty())
				findTarget = false;
			
			if(target == null && !egg.IsNullOrEmpty())
				target = egg.First();
		});
		
		// A sticker that only partly overlaps is pulled in by AddNearSticker, which calls
		// ReCheckTargets and repeats this test.
		if(findTarget)
		{
            OnNearTargetPlace(target);
            return findTarget;
		}
		
		// A sticker that was on the egg and is now dropped away is removed from the egg's list and
		// returned to its original parent.
		if(!findTarget && _stickerAdded)
		{
			_stickerAdded = false;
			_stickeredEgg.RemoveSticker(this);
			_stickeredEgg = null;
			transform.SetParent(_originParent);
		}
		
		_soundManager.PlaySfx(badAction, string.Empty);
        return findTarget;
	}

	protected override void StartDrag()
	{
		// The sticker is lifted one unit toward negative local z while it is dragged.
		transform.localPosition -= Vector3.forward;
		base.StartDrag();
	}

	protected override void GoToOriginPosEnd()
	{
		base.GoToOriginPosEnd();
		// The sticker is snapped exactly to the local position recorded in Start.
		transform.localPosition = GetOriginPos();
	}

	public void ReCheckTargets()
	{
		FindTarget();
	}
	
	protected override void OnEnable()
	{
		_inappController.OnPurchaseSuccesses += OnUnlockAll;
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		_inappController.OnPurchaseSuccesses -= OnUnlockAll;
		base.OnDisable();
	}

	private void OnUnlockAll(InAppProduct product)
	{
		// Stickers unlock only while the custom-egg level is loaded and a purchase is registered.
		if(_levelChanger.CurrentLevel == LevelId.EasterEggCustom && _isUnlocked)
		{
			DragEnabled = true;
			_sprite.SetAlpha(1f);
		}
	}

	protected override void OnTargetPlace(CustomEggEggController target)
	{
		_stickeredEgg = target;
		_stickeredEgg.AddSticker(this);
		_stickerAdded = true;
        // Drag stays enabled so a placed sticker can be moved again.
        DragEnabled = true;
	}
	
	private void OnNearTargetPlace(CustomEggEggController target)
	{
		target.AddNearSticker(this);
	}
}
