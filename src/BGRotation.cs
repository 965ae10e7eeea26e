/*
 * Spins the object about its local Z axis at Factor degrees per second.
 */
using UnityEngine;

/// <summary>
/// 实现背景图片的无极旋转
/// </summary>
public class BGRotation : MonoBehaviour
{
    public float Factor = 130;

    void Update()
    {
        transform.Rotate(0, 0, Time.deltaTime * Factor, Space.Self);
    }
}
