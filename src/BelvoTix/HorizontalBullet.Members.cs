using UnityEngine;

namespace BelvoTix
{
    public partial class HorizontalBullet
    {
        // 发射位置，射程从这里量起。
        [System.NonSerialized]
        public Vector3 startPosition;
    }
}
