using UnityEngine;

namespace BelvoTix
{
    public partial class FirePanelFireAttack
    {
        // 按下时的屏幕位置。
        private Vector3 beginPoint;
    }
}
