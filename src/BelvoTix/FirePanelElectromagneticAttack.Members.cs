/*
 * Private Vector3 state shared across the parts of partial FirePanelElectromagneticAttack.
 */
using UnityEngine;

namespace BelvoTix
{
    public partial class FirePanelElectromagneticAttack
    {
        // 按下和松开时的屏幕位置。
        private Vector3 beginPoint;
        private Vector3 endPoint;
    }
}
