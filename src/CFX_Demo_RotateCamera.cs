/*
 * Orbits the camera around rotationCenter about the world up axis at speed degrees per second.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	/// <summary>
	/// Static, so setting it pauses or resumes every instance at once.
	/// </summary>
	public static bool rotating = true;
	public Transform rotationCenter;
	public float speed = 30f;

	private void Update()
	{
		if (rotating)
		{
			base.transform.RotateAround(this.rotationCenter.position, Vector3.up, this.speed * Time.deltaTime);
		}
	}
}
