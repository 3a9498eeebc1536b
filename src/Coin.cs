using UnityEngine;

/// <summary>
/// Walking into the coin adds one to the balance and hides the coin.
/// </summary>
public class Coin : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		RecordManager.instance.coin += 1;
		gameObject.SetActive(false);
	}
}
