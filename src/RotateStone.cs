/*
 * Rolls about its own X axis at speed degrees per second every physics step.
 */
using UnityEngine;

public class RotateStone : MonoBehaviour {

    public float speed = 10f;

    void FixedUpdate()
    {
        transform.Rotate(Vector3.right * speed * Time.deltaTime, Space.Self);
    }
}
