/*
 * Base for items that can be dragged onto a tree or a cupboard. Awake subscribes to the tk2d UI
 * item's press and release. On release, a ray cast along the item's forward axis looks for a
 * CustomTreeGettingObject; if one is found, the success sound plays and the subclass places the
 * item through ItemSet, otherwise the failure sound plays and ItemReturn runs. NewUiItem moves
 * both handlers to another UI item, and DisableEditing removes them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;


public abstract class AbstractCustomTreeItem : MonoBehaviour
{
	[Inject]
	private SoundManager _soundManager;
	
	[SerializeField]
	private int id;

	public bool OnTree
	{
		get { return onTree; }
		set { onTree = value; }
	}

	public int ID => id;
	[SerializeField] protected tk2dUIItem uiItem;

	protected bool onTree;

	public Vector3 HomePosition { get; set; } = new Vector3();

	[SerializeField] private string rightAction = "s_rightInteract1";
	[SerializeField] private string badAction = "s_badInteract1";
	
	private void Awake()
	{
		ItemAwake();
	}

	void ItemAwake()
	{
		uiItem.OnDown += ItemStartDrag;
		uiItem.OnRelease += ItemStopDrag;
	}


	protected virtual void ItemStartDrag()
	{
		// Stops any running return, placement or sway tween so it does not move the item while it
		// is being dragged.
		transform.DOKill();
	}


	protected virtual void ItemStopDrag()
	{
		var gettingObject = CatchGettingObject();
		if (gettingObject != null)
		{
			_soundManager.PlaySfx(rightAction);
			ItemSet(gettingObject);
		}
		else
		{
			_soundManager.PlaySfx(badAction);
			ItemReturn();
		}
	}

	void ItemDisable()
	{
		uiItem.OnDown -= ItemStartDrag;
		uiItem.OnRelease -= ItemStopDrag;
	}

	/// <summary>
	/// When several hit colliders carry a target, the last one in RaycastAll's result wins, and
	/// RaycastAll returns hits in no guaranteed order.
	/// </summary>
	CustomTreeGettingObject CatchGettingObject()
	{
		List<RaycastHit> results=new List<RaycastHit>();
		results = Physics.RaycastAll(new Ray(transform.position, transform.forward)).ToList();
		CustomTreeGettingObject gettingObject = null;
		foreach (var res in results)
		{
			CustomTreeGettingObject hitObject = res.collider.GetComponent<CustomTreeGettingObject>();
			if (hitObject != null)
			{
				gettingObject = hitObject;

			}

		}

		return gettingObject;
	}

	/// <summary>
	/// Unsubscribing before the swap keeps the old UI item from still firing this item's handlers.
	/// </summary>
	protected void NewUiItem(tk2dUIItem newUiItem)
	{
		uiItem.OnDown -= ItemStartDrag;
		uiItem.OnRelease -= ItemStopDrag;
		uiItem = newUiItem;
		uiItem.OnDown += ItemStartDrag;
		uiItem.OnRelease += ItemStopDrag;
	}

	protected abstract void ItemReturn();
	protected abstract void ItemSet(CustomTreeGettingObject touchObject);
	public abstract void SetToy(bool onTree, Vector3 setPositon, Transform parent);


	public virtual void DisableEditing()
	{
		uiItem.OnDown -= ItemStartDrag;
		uiItem.OnRelease -= ItemStopDrag;
	}
}
