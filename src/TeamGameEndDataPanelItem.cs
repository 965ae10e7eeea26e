using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 团队游戏结束数据单元（军演结束界面显示）
/// </summary>
public class TeamGameEndDataPanelItem : MonoBehaviour
{
    public Text txtName;
    public Text txtKill;
    public Text txtDead;
    public Text txtScore;
    /// <summary>
    /// Shown only on the row for the local player.
    /// </summary>
    public Image currentImage;

    /// <summary>
    /// Shown only on the MVP row.
    /// </summary>
    public Text labMVP;

    public Text txtCube;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
		
	}
}
