/*
 * Spins this object about its z axis at one full clockwise turn per second.
 */
using UnityEngine;

public class LoadingImage : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(-Vector3.forward * Time.deltaTime * 360);
    }
}
