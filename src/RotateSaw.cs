/*
 * While enabled, spins about local Y at speed degrees per second, stepping after each physics
 * update; each enable starts the loop again.
 */
using UnityEngine;
using System.Collections;

public class RotateSaw : MonoBehaviour {

    public float speed = 10f;

    void OnEnable()
    {
        StartCoroutine(RotateProcess());
    }

    IEnumerator RotateProcess()
    {
        while(true)
        {
            transform.Rotate(Vector3.up * speed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
    }
}
