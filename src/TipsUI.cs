/*
 * Start sets both texts, shows i1 and hides i2. The first SwitchImage call swaps to i2, sets new
 * tt text and increments i. Any later call hides i2 and deactivates the panel's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsUI : MonoBehaviour {
    public Text t;
    public Text tt;
    public Image i1;
    public Image i2;
    public Button b;

    private int i;
	// Use this for initialization
	void Start () {
        t.text = "提示";
        i1.gameObject.SetActive(true);
        i2.gameObject.SetActive(false);
        tt.text = "炮弹、道具捡取后使用。";

    }
	
    public void SwitchImage()
    {
        if (i == 0)
        {
            i1.gameObject.SetActive(false);
            i2.gameObject.SetActive(true);
            tt.text = "线内范围为安全区。";
            i++;
        }
        else
        { 
            i2.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
