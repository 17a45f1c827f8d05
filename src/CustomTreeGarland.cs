/*
 * Garland with two looks, each made of a sprite and a UI item: one for the cupboard and one for
 * the tree. After a drop it either hands itself to the target or tweens home, then swaps to the
 * look that matches onTree. The old sprite fades out over half a second and is hidden, the other
 * is shown and faded in, and dragging and press handling move to the matching UI item. SetToy
 * makes the same swap with zero-length fades when the garland is spawned.
 */
using DG.Tweening;
using UnityEngine;


public class CustomTreeGarland : AbstractCustomTreeItem
{
	[SerializeField]
	private tk2dSprite defaltSprite;
	[SerializeField]
	private tk2dSprite onTreeSprite;
	[SerializeField]
	private tk2dUIItem defaltItem;
	[SerializeField]
	private tk2dUIItem onTreeItem;
	[SerializeField]
	private tk2dUIDragItem dragComponent;

	protected override void ItemReturn()
	{
		// ItemReturn leaves onTree unchanged, so ChangeSprite restores the look of the place the
		// garland came from.
		transform.DOKill();
		transform.DOMove(HomePosition, 1f);
		ChangeSprite();
	}

	protected override void ItemSet(CustomTreeGettingObject obj)
	{
		// SetItem runs the target's ChangeObject, which sets onTree, so the swap below sees the
		// new place.
		obj.SetItem(transform, this);
		ChangeSprite();
	}

	void ChangeSprite()
	{
		
		if (onTree)
		{
			// The drag component is off while its uiItem is replaced and is switched on again
			// afterwards.
			dragComponent.enabled = false;
			DOTween.ToAlpha(() => defaltSprite.color, x => defaltSprite.color = x, 0, 0.5f).OnComplete(() =>
			{
				defaltSprite.gameObject.SetActive(false);
			});
			onTreeSprite.gameObject.SetActive(true);
			 DOTween.ToAlpha(() => onTreeSprite.color, x => onTreeSprite.color = x, 1, 0.5f);
			NewUiItem(onTreeItem);
			dragComponent.uiItem = onTreeItem;
			dragComponent.enabled = true;
		}
		else
		{
			dragComponent.enabled = false;
			defaltSprite.gameObject.SetActive(true);
			 DOTween.ToAlpha(() => defaltSprite.color, x => defaltSprite.color = x, 1, 0.5f);
			 DOTween.ToAlpha(() => onTreeSprite.color, x => onTreeSprite.color = x, 0, 0.5f).OnComplete(() =>
			 {
				 onTreeSprite.gameObject.SetActive(false);
			 });
			 // Back in the cupboard, the garland turns upright over one second.
			 transform.DOLocalRotate(Vector3.zero, 1f);
			NewUiItem(defaltItem);
			dragComponent.uiItem = defaltItem;
			dragComponent.enabled = true;
		}
	}

	public override void SetToy(bool onTree, Vector3 setPositon, Transform parent)
	{
		this.onTree = onTree;
		transform.SetParent(parent);

		if (onTree)
		{
			dragComponent.enabled = false;
			// A duration of 0 applies the fade without animating it.
			DOTween.ToAlpha(() => defaltSprite.color, x => defaltSprite.color = x, 0, 0).OnComplete(() =>
			{
				defaltSprite.gameObject.SetActive(false);
			});
			onTreeSprite.gameObject.SetActive(true);
			DOTween.ToAlpha(() => onTreeSprite.color, x => onTreeSprite.color = x, 1, 0);
			NewUiItem(onTreeItem);
			dragComponent.uiItem = onTreeItem;
			dragComponent.enabled = true;
		}
		else
		{
			dragComponent.enabled = false;
			defaltSprite.gameObject.SetActive(true);
			 DOTween.ToAlpha(() => defaltSprite.color, x => defaltSprite.color = x, 1, 0);
			DOTween.ToAlpha(() => onTreeSprite.color, x => onTreeSprite.color = x, 0, 0).OnComplete(( () =>
			{
				onTreeSprite.gameObject.SetActive(false);
			}));
			transform.DOLocalRotate(Vector3.zero, 1f);
			NewUiItem(defaltItem);
			dragComponent.uiItem = defaltItem;
			dragComponent.enabled = true;
		}

		transform.localPosition = setPositon;
		transform.localScale = transform.parent.localScale;
		// HomePosition is the world position after placement, the point ItemReturn tweens back to.
		HomePosition = transform.position;
	}
	
	public override void DisableEditing()
	{
		base.DisableEditing();
		// Both UI items are switched off along with the drag component, whichever look is active.
		defaltItem.enabled = false;
		onTreeItem.enabled = false;
		dragComponent.enabled = false;
	}
}
