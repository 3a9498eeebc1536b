using UnityEngine;

/// <summary>
/// A saw's path: local way points, the pause at each, and the speed of the leg toward each.
/// </summary>
[System.Serializable]
public class SawInfo
{
	public Vector3[] way;
	public float[] time;
	public float[] speed;
}
