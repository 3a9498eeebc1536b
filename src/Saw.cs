/*
 * After delay seconds, moves the saw in local space around the points in sawInfo.way, looping
 * forever. Each leg lerps from where the saw stood when the leg began, and any collider entering
 * its trigger kills the player with DESTROY.
 */
using UnityEngine;
using System.Collections;

public class Saw : MonoBehaviour {

    public float delay = 0;
    public int startIndex = 0;
    public SawInfo sawInfo;
    public int soundIndex = 1;
    public float speed = 5f;

    void OnEnable()
    {
        StartCoroutine(SawProcess());
    }

    IEnumerator SawProcess()
    {
        yield return new WaitForSeconds(delay);
        int targetIndex = startIndex;
        Vector3 startPos = transform.localPosition;
        Vector3 target = sawInfo.way[targetIndex];
        // Leg progress from 0 to 1; sawInfo.speed for the current target sets the rate, so speed 2
        // finishes a leg in 0.5 s.
        float deltaTime = 0;

        while(true)
        {
            target = sawInfo.way[targetIndex];
            Vector3 dir = target - transform.localPosition;

            // On arrival the saw pauses for the target's entry in sawInfo.time, then advances with
            // wraparound (with 3 points, index 2 goes to 0) and plays the start sound when the new
            // target is soundIndex. way, time and speed need matching lengths.
            if(deltaTime > 1f)
            {
                yield return new WaitForSeconds(sawInfo.time[targetIndex]);
                targetIndex++;
                targetIndex %= sawInfo.way.Length;
                if(targetIndex == soundIndex)
                {
                    SoundManager.instance.PlaySFX(SFX.TRAP_SAWSTART, transform.position);
                }
                deltaTime = 0;
                startPos = transform.localPosition;
                continue;
            }
            deltaTime += Time.deltaTime * sawInfo.speed[targetIndex];
            
            transform.localPosition = Vector3.Lerp(startPos, target, deltaTime);
            yield return new WaitForFixedUpdate();
        }
    }

    void OnTriggerEnter(Collider other)
    {
		Player.instance.Dead(DEADSTYLE.DESTROY, null);
    }
}
