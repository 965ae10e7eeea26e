/*
 * Spins the object each frame around its own axes at a fixed rate.
 */
using UnityEngine;

public partial class RotationBehaviour : MonoBehaviour
{
    // 旋转角速度。
    public float rotationSpeed = 130;

    void Update()
    {
        // With rotationVector (0,1,0) and speed 130, it turns 130 degrees per second around local
        // Y.
        transform.Rotate(rotationVector * Time.deltaTime * rotationSpeed, Space.Self);
    }
}
