using UnityEngine;

/// <summary>
/// The shop's character models, one shown at a time.
/// </summary>
public class UICharacterCamera : MonoBehaviour
{
	public GameObject[] characters;

	public int length
	{
		get { return characters.Length; }
	}

	public void ShowCharacter(int index)
	{
		for (int i = 0; i < characters.Length; i++)
		{
			characters[i].SetActive(i == index);
		}
	}
}
