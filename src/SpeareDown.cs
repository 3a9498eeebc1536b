/*
 * Spear owned by Player as sd. Init parks it 20 units up and hidden. DownSpeare shows it and drops
 * it to local (0,-1.2,0) over 0.5 s with easeInExpo, and iTween then calls DeadParticle by name to
 * play the destroy effect at the player.
 */
using UnityEngine;
using System.Collections;

public class SpeareDown : MonoBehaviour {

    Hashtable hash = new Hashtable();

    public void DownSpeare()
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.up * 20;
        // Stopping the named tween first lets a repeated call restart the drop from the top.
        iTween.StopByName("speardown");
        hash.Clear();
        hash.Add("name", "speardown");
		hash.Add("position", new Vector3(0,-1.2f,0));
        hash.Add("time", 0.5f);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeInExpo);
        hash.Add("oncomplete", "DeadParticle");
        iTween.MoveTo(gameObject, hash);
    }

    public void Init()
    {
        transform.localPosition = Vector3.up * 20;
        gameObject.SetActive(false);
    }

    void DeadParticle()
    {
        PlayerDeadParticle.instance.PlayDeadParticle(Player.instance.transform.position);
    }
}
