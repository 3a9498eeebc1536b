using UnityEngine;

/// <summary>
/// Places the camera at its target's position plus offset.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public static CameraManager instance { get; private set; }
	public Vector3 offset = new Vector3(1f, 8f, -5f);
	Transform target;

	void Awake()
	{
		instance = this;
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
		SetCameraPos();
	}

	public void SetCameraPos()
	{
		transform.position = target.position + offset;
	}
}
