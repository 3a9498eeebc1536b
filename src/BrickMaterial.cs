using UnityEngine;

/// <summary>
/// Gives this object's Renderer a random one of materials each time its block is placed.
/// </summary>
public class BrickMaterial : MonoBehaviour
{
	public Material[] materials;

	public void UpdateMaterial()
	{
		GetComponent<Renderer>().material = materials[Random.Range(0, materials.Length)];
	}
}
