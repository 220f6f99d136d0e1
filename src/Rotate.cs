/*
 * Spins this object 10 degrees per second around the z axis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    void Update()
    {
        transform.Rotate(0f, 0f, Time.deltaTime * 10f);
    }
}
