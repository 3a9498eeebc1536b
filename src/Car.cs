using UnityEngine;

/// <summary>
/// Drives along its row and is gone once past the row's ends at x -10 and 20.
/// </summary>
public class Car : MonoBehaviour
{
	Vector3 dir;
	float speed;

	public void Init(Vector3 dir, float speed)
	{
		this.dir = dir;
		this.speed = speed;
	}

	void Update()
	{
		transform.position += dir * speed * Time.deltaTime;
		if (transform.position.x < -10f || transform.position.x > 20f)
			Destroy(gameObject);
	}
}
