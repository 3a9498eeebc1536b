/*
 * Row of spears that fall in sequence. Init lifts the set to local y 11.25 and hides each spear at
 * local y 0. SpawnSpear then reveals them 0.1 s apart, each dropping to local y -10.35 in 1/speed
 * = 0.2 s, so with 8 spears the last starts 0.7 s after the first.
 */
using UnityEngine;
using System.Collections;

public class SpearSet : MonoBehaviour {

    public Transform[] spears;
    float speed = 5f;

    public void Init()
    {
        transform.localPosition = new Vector3(0, 11.25f, 0);
        for (int i = 0; i < spears.Length; i++)
        {
            Vector3 pos = spears[i].localPosition;
            pos.y = 0;
			spears[i].localPosition = pos;
            spears[i].gameObject.SetActive(false);
        }
    }

    public void SpawnSpear()
    {
        StartCoroutine(SpawnSpearProcess());
    }

    IEnumerator SpawnSpearProcess()
    {
        for(int i = 0; i < spears.Length; i++)
        {
            spears[i].gameObject.SetActive(true);
            StartCoroutine(SpearDownProcess(spears[i]));
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator SpearDownProcess(Transform spearTr)
    {
        Vector3 firstPos = spearTr.localPosition;
        firstPos.y = 0;
		spearTr.localPosition = firstPos;
        Vector3 endPos = firstPos;
        endPos.y = -10.35f;
        float deltaTime = 0;
        // The last step can push deltaTime past 1, but Lerp clamps, so each spear ends exactly at
        // -10.35.
        while(deltaTime < 1f)
        {
            deltaTime += Time.deltaTime * speed;
            spearTr.localPosition = Vector3.Lerp(firstPos, endPos, deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

}
