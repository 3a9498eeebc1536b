/*
 * Slides this object with iTween on the y axis. Show runs on every enable and moves it to y = 3.5
 * with a bounce. Hide moves it to y = 15 and then deactivates it. Both reuse one hashtable of
 * tween arguments and stop an earlier tween with the same name before starting.
 */
using UnityEngine;
using System.Collections;

public class MeshMove : MonoBehaviour
{
	Hashtable hash = new Hashtable();

	void OnEnable ()
	{
		Show ();
	}

	public void Hide ()
	{
		iTween.StopByName ("DownToTitle");
		hash.Clear ();
		hash.Add ("name", "DownToTitle");
		hash.Add ("y", 15f);
		hash.Add ("time", 1f);
		hash.Add ("easetype", iTween.EaseType.easeOutExpo);
		// iTween calls DeactiveObject on this object by name when the move completes.
		hash.Add ("oncomplete", "DeactiveObject");
		iTween.MoveTo (gameObject, hash);
	}

	public void Show ()
	{
		iTween.StopByName ("ShowTitle");
		hash.Clear ();
		hash.Add ("name", "ShowTitle");
		hash.Add ("y", 3.5f);
		hash.Add ("time", 1f);
		hash.Add ("easetype", iTween.EaseType.easeOutBounce);
		iTween.MoveTo (gameObject, hash);
	}

	void DeactiveObject ()
	{
		gameObject.SetActive (false);
	}
}
