using UnityEngine;
/// <summary>
/// 坦克表情脚本
/// </summary>
public class TankExpressionPanel : MonoBehaviour {
    /// <summary>
    /// Set by whoever shows the panel.
    /// </summary>
    [System.NonSerialized]
    public float showTime;
	
	// Update is called once per frame
	void Update () {

        // The panel hides itself 5 s after showTime.
        if (Time.time - showTime > 5.0f)
        {
            this.gameObject.SetActive(false);
        }
    }
}
