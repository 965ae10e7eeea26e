using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 坦克属性展示面板
/// </summary>
public class TankPropertyPanel : MonoBehaviour {

    public Text txtProperty;

    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable()
    {
        // The stats shown belong to the local player's tank at the time the panel opens.
        var currentTank = BelvoTix.Tank.LocalPlayerInstance;
        if (currentTank != null)
        {
            var tank = currentTank.GetComponent<BelvoTix.Tank>();
            txtProperty.text =
                string.Format("攻击力：{0} 移动速度{1} 装弹速度{2} 血量{3}",
                tank.Power, tank.MoveSpeed, tank.ShootSpeed, tank.Life);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
