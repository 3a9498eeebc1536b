/*
 * Moves this object through its movePos points in a loop at a fixed speed, in local space,
 * restarting each time the object is enabled. With randomStart, it starts at a random point in the
 * box between the first two points at height -1.25 and heads to one of those two points at random.
 * Without it, it starts on the first point.
 */
using UnityEngine;
using System.Collections;

public class MoveFloor : MonoBehaviour {
	public bool randomStart;
	public Transform[] movePos;
	public float speed = 10f;

	private void OnEnable()
	{
		StartCoroutine(MoveFloorProcess());
	}

	IEnumerator MoveFloorProcess()
	{
		int targetIndex = 0;
		if(randomStart) {
			// randomStart reads movePos[0] and movePos[1], so it needs at least two points.
			float calcX = Random.Range(movePos[0].localPosition.x , movePos[1].localPosition.x);
			float calcZ = Random.Range(movePos[0].localPosition.z , movePos[1].localPosition.z);
			targetIndex = Random.Range(0 , 2);

			transform.localPosition = new Vector3(calcX , -1.25f , calcZ);
		}else {
			transform.localPosition = movePos[0].localPosition;
		}

		while(true) {
			Vector3 dir = movePos[targetIndex].localPosition - transform.localPosition;
			// Arrival counts within 0.1 units (0.01 squared), then the target moves to the next
			// point, wrapping to 0 after the last.
			if(dir.sqrMagnitude <= 0.01f) {
				++targetIndex;
				targetIndex = targetIndex % movePos.Length;
				yield return new WaitForEndOfFrame();
				continue;
			}
			// A step never passes the point, so a long frame cannot overshoot it.
			float step = Mathf.Min(speed * Time.deltaTime, dir.magnitude);
			dir.Normalize();
			transform.localPosition += dir * step;
			yield return new WaitForEndOfFrame();
		}
	}
}
