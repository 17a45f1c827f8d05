/*
 * Acts as the drop target that stickers attach to. Compare accepts every id. Each added sticker is
 * parented to the egg on a new, nearer z layer. AddNearSticker nudges a sticker toward the egg
 * centre and makes it re-check its targets. GetStickersData turns the current stickers into their
 * ids and local positions.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CustomEggEggController : AbstractDragAndDropTarget<int>
{
	[SerializeField] private Transform _eggCenter;
	
	private const float _stickerZDiff = 0.01f;
	/// <summary>
	/// Layers only ever grow. The first sticker sits at z = -0.01 and the second at -0.02, each in
	/// front of the last.
	/// </summary>
	private float _layerCounter = 1f;
	private List<CustomEggSticker> _stickers = new List<CustomEggSticker>();

	public List<CustomEggSticker> Stickers => _stickers;

	public void RemoveSticker(CustomEggSticker newSticker)
	{
		_stickers.Remove(newSticker);
	}
	
	public void AddSticker(CustomEggSticker newSticker)
	{
		// Re-adding a sticker doesn't duplicate it in the list, but it still moves to a new top
		// layer.
		if(!_stickers.Contains(newSticker))
			_stickers.Add(newSticker);
		
		newSticker.transform.SetParent(transform);
		newSticker.transform.localPosition = new Vector3(newSticker.transform.localPosition.x, newSticker.transform.localPosition.y, -_layerCounter * _stickerZDiff);
		_layerCounter += 1;
	}
	
	public void AddNearSticker(CustomEggSticker newSticker)
	{
		// The sticker moves 0.1 units toward the centre in x and y only. Afterwards ReCheckTargets
		// runs the placement test again, so repeated nudges continue until the sticker fully lands
		// or no longer overlaps.
		var newPos = Vector3.MoveTowards(newSticker.transform.position, _eggCenter.position, 0.1f);
		newPos.z = newSticker.transform.position.z;
		newSticker.transform.DOMove(newPos, 0.1f).SetEase(Ease.Linear).OnComplete(newSticker.ReCheckTargets);
	}
	
	public List<EasterEggStickerData> GetStickersData()
	{
		var result = new List<EasterEggStickerData>();
		
		_stickers.ForEach(sticker =>
		{
			var stickerData = new EasterEggStickerData()
			{
				StickerID = sticker.StickerId,
				Position = sticker.transform.localPosition
			};
			
			result.Add(stickerData);
		});

		return result;
	}

	public override bool Compare(int id)
	{
		return true;
	}
}
