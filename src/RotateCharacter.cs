/*
 * Each time the object is enabled, it restores the local rotation saved in Awake and then spins
 * about local Z at speed degrees per second every frame, so re-enabling never stacks earlier spin.
 */
using UnityEngine;
using System.Collections;

public class RotateCharacter : MonoBehaviour {

    public float speed = 100f;
    Vector3 localRot;

    void Awake()
    {
        localRot = transform.localEulerAngles;
    }

    void OnEnable()
    {
        StartCoroutine(RotateUpdate());
    }

    IEnumerator RotateUpdate()
    {
        transform.localEulerAngles = localRot;

        while (true)
        {
            transform.Rotate(Vector3.forward * speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
}
