using UnityEngine;

/// <summary>
/// Arms its SpearSet each time its block is placed and drops the spears when the player steps in.
/// </summary>
public class SpearTrap : MonoBehaviour
{
	public SpearSet spearSet;

	void OnEnable()
	{
		spearSet.Init();
	}

	void OnTriggerEnter(Collider other)
	{
		spearSet.SpawnSpear();
	}
}
