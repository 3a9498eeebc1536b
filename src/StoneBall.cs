/*
 * Rolls one or two stones from startPos through the wayChange points to endPos, then hides the
 * stone for waitTime and runs the route again. All stones share one power and one start wait
 * picked on enable.
 */
using UnityEngine;
using System.Collections;

public class StoneBall : MonoBehaviour {

    public Transform[] stone;
    public Transform startPos;
    public Transform endPos;
    public Transform[] wayChange;
    public float waitTime;
    public bool randomPower = true;
    public int movespeed = 5;

    void OnEnable()
    {
        int power = movespeed;
        int pattern = Random.Range(0, 2);
        // Integer Random.Range excludes its upper bound, so the wait is 1 to 3 s and a random
        // power is 3 to 6 units per second.
        int waitsec = Random.Range(1, 4);
        if(randomPower)
        {
            power = Random.Range(3, 7);
        }
        StartCoroutine(MoveStone(0, power, waitsec, pattern));
        if(stone.Length > 1)
        {
            StartCoroutine(MoveStone(1, power, waitsec, pattern));
        }
    }

    IEnumerator MoveStone(int index, int power, int waitSeconds, int pattern)
    {
        // Parks the stone far off at local x -100 until its start wait ends.
        stone[index].localPosition = new Vector3(-100f, 0f, 0f);
        yield return new WaitForSeconds(waitSeconds);
        if(index != 0)
        {
            // The second stone waits twice as long in total, e.g. 4 s when waitsec is 2.
            yield return new WaitForSeconds(waitSeconds * index);
        }
        stone[index].localPosition = startPos.localPosition;
        bool changeRot = false;
        int wayIndex = 0;

        while(true)
        {
            if(wayIndex < wayChange.Length)
            {
                Vector3 wayPos = wayChange[wayIndex].position;
                wayPos.y = 0;
                // Within 0.1 units (squared 0.01) a waypoint counts as reached; continue checks
                // the next one in the same frame without yielding.
                if((wayPos - stone[index].position).sqrMagnitude < 0.01f)
                {
                    wayIndex++;
                    changeRot = true;
                    continue;
                }
                Vector3 dir = wayPos - stone[index].position;
                dir.Normalize();
                stone[index].position += dir * Time.deltaTime * power;
                // The stone turns to face a leg once, on the first frame after changeRot was set
                // by reaching a waypoint.
                if(changeRot)
                {
                    changeRot = false;
                    stone[index].rotation = Quaternion.LookRotation(dir);
                }
                yield return new WaitForFixedUpdate();
                continue;
            }

            // After the last waypoint the stone heads for endPos and faces it every frame.
            Vector3 lastdir = endPos.position - stone[index].position;
            lastdir.Normalize();
            stone[index].position += lastdir * Time.deltaTime * power;
            stone[index].rotation = Quaternion.LookRotation(lastdir);
            // Arrival is measured in local space; the stone returns to startPos, stays hidden for
            // waitTime, and starts over from the first waypoint.
            if((stone[index].localPosition - endPos.localPosition).sqrMagnitude <= 0.01f)
            {
                wayIndex = 0;
                stone[index].localPosition = startPos.localPosition;
                stone[index].gameObject.SetActive(false);
                yield return new WaitForSeconds(waitTime);
                stone[index].gameObject.SetActive(true);
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
