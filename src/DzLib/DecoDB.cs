using UnityEngine;

namespace DzLib
{
	public enum DECO { TREE }

	/// <summary>
	/// Decoration prefabs, one per DECO in enum order.
	/// </summary>
	public class DecoDB : MonoBehaviour
	{
		public GameObject[] decos;

		public GameObject GetDeco(DECO deco)
		{
			return decos[(int)deco];
		}
	}
}
