/*
 * Polls every 0.2 s for an object tagged Player, then every frame copies that object's world z
 * into its own position, keeping its x and y, so it slides along beside the player.
 */
using UnityEngine;
using System.Collections;

public class SideBlock : MonoBehaviour {
	
	Transform playerTransform;

    void OnEnable()
    {
        StartCoroutine(UpdatePos());
    }

    IEnumerator UpdatePos()
    {
        while(playerTransform == null)
        {
			if(GameObject.FindGameObjectWithTag("Player") != null)
			{
				playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
			}
            yield return new WaitForSeconds(0.2f);
        }
        while(true)
        {
            // Skips the write when the z values already match.
            if(playerTransform.position.z == transform.position.z)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }
            Vector3 playerPos = playerTransform.position;
            Vector3 myPos = transform.position;
            myPos.z = playerPos.z;
            transform.position = myPos;
            yield return new WaitForEndOfFrame();
        }
    }
}
