/*
 * Every frame, places the object on a quadratic Bezier from the origin through control (1,1,0) to
 * (2,0,0) at the inspector value t; t of 0.5 gives (1,0.5,0).
 */
using UnityEngine;

public class Test : MonoBehaviour {

    public float t = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = bezier(Vector3.zero, Vector3.up + Vector3.right, Vector3.right * 2f, t);
	}

    /// <summary>
    /// Same formula as Player.bezier: weights (1-mu)^2, 2(1-mu)mu and mu^2.
    /// </summary>
    Vector3 bezier(Vector3 p1, Vector3 p2, Vector3 p3, float mu)
    {
        float mum1, mum12, mu2;

        mu2 = mu * mu;
        mum1 = 1 - mu;
        mum12 = mum1 * mum1;

        Vector3 output;
        output.x = p1.x * mum12 + 2 * p2.x * mum1 * mu + p3.x * mu2;
        output.y = p1.y * mum12 + 2 * p2.y * mum1 * mu + p3.y * mu2;
        output.z = p1.z * mum12 + 2 * p2.z * mum1 * mu + p3.z * mu2;
        return output;
    }
}
