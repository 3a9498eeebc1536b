/*
 * Any collider entering this trigger kills the player with the configured deadStyle.
 */
using UnityEngine;

public class PlayerDead : MonoBehaviour {

	public DEADSTYLE deadStyle = DEADSTYLE.WATER;

    void OnTriggerEnter(Collider other)
    {
		Player.instance.Dead(deadStyle, null);
    }
}
