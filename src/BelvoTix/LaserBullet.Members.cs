using UnityEngine;

namespace BelvoTix
{
    public partial class LaserBullet
    {
        // 激光的终点。
        [System.NonSerialized]
        public Vector3 endPosition;
    }
}
