using UnityEngine;

public partial class RotationBehaviour
{
    // 旋转方向。
    public Vector3 rotationVector;
}
