/*
 * Holds references for a tank level-up prompt and the level cap MAX_LEVEL. Its only behaviour is
 * ClosePanel, which hides the panel's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 坦克等级提示脚本
/// </summary>
public class TankLevelUpPanel : MonoBehaviour
{
    public const int MAX_LEVEL = 10;

    [System.NonSerialized]
    public TankData currentTankData;

    public Text txtCount;
    public Text txtCurrentLevel;
    public Button btnLevelUp;

    public Text txtLastCount;

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

    }

    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
