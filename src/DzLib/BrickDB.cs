using UnityEngine;

namespace DzLib
{
	public enum BRICK { GREEN_ROAD1, GREEN_ROAD2, STREET, WATER }

	/// <summary>
	/// One BRICK's prefab variants, for the playable strip and for the background.
	/// </summary>
	[System.Serializable]
	public class BrickSet
	{
		public GameObject[] game;
		public GameObject[] bg;
	}

	/// <summary>
	/// Brick prefabs, one BrickSet per BRICK in enum order.
	/// </summary>
	public class BrickDB : MonoBehaviour
	{
		public BrickSet[] bricks;

		public GameObject GetGameBrick(BRICK brick, int variant)
		{
			return bricks[(int)brick].game[variant];
		}

		public GameObject GetBgBrick(BRICK brick, int variant)
		{
			return bricks[(int)brick].bg[variant];
		}
	}
}
