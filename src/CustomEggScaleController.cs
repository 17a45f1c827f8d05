/*
 * Moves the object by the offset and applies the set scale once on Awake on devices with an aspect
 * ratio of 4:3 or narrower.
 */
using UnityEngine;

public class CustomEggScaleController : MonoBehaviour 
{
	[SerializeField] private Vector2 _offset = new Vector2(0, 0);
	[SerializeField] private Vector3 _scale = new Vector3(1, 1, 1);
	
    void Awake() 
	{
		if(DeviceInfo.DeviceAspectRatio <= DeviceAspectRatio.ratio_4x3)
		{
			transform.position += new Vector3(_offset.x, _offset.y, 0);
			transform.localScale = _scale;
		}
    }
}
