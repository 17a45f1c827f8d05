/*
 * Shows objects4x3 when the device aspect ratio is at or below ratio_3x2 and objectsOther
 * otherwise, hiding the other set.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour
{
	[SerializeField] GameObject objects4x3;
	[SerializeField] GameObject objectsOther;
	
	void Start()
	{
		if(DeviceInfo.DeviceAspectRatio <= DeviceAspectRatio.ratio_3x2)
		{
			objects4x3.SetActive(true);
			objectsOther.SetActive(false);
		}
		else
		{
			objects4x3.SetActive(false);
			objectsOther.SetActive(true);
		}
	}
}
