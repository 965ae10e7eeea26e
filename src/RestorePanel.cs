/*
 * Rebuilds one RestoreButton for each prop the local tank holds, then slides the restore panel in.
 * The panel slides in only when it and the base ability panel are both hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestorePanel : MonoBehaviour {

    public GameObject restoreButtonPrefab;
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowAndRefreshRoyalePropPanel()
    {
        this.LoadButtons();
        GameObject obj = GameObject.Find("UI");
        if (obj != null)
        {
            UIControllerExtend ue = obj.GetComponent<UIControllerExtend>();
            GameObject panel = ue.restorePanel;
            GameObject abPanel = ue.baseAbilityPanel;
            // Only when both panels are hidden is the restore panel shown and moved by
            // AnimSystem.UguiMove toward (0, 110, 0) over 0.5.
            if (abPanel!=null&&!abPanel.gameObject.activeInHierarchy
                &&panel!=null&&!panel.gameObject.activeInHierarchy)
            {
                panel.SetActive(true);
                AnimSystem.UguiMove(panel, null, new Vector3(0, 110, 0), 0.5f);
            }
        }
    }

    private void LoadButtons()
    {
        if (BelvoTix.Tank.LocalPlayerInstance != null)
        {
            BelvoTix.Tank t = BelvoTix.Tank.LocalPlayerInstance.GetComponent<BelvoTix.Tank>();
            if (t != null)
            {
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    // Destroy takes effect after the current frame, so childCount stays the same
                    // during this loop and every old button is removed.
                    Destroy(transform.GetChild(i).gameObject);
                }

                foreach (int item in t.propDic.Keys)
                {
                    // Props with a count of zero get no button; each button's title and image come
                    // from RoyalePropData under the prop's ID.
                    if (t.propDic[item] > 0)
                    {
                        GameObject obj = GameObject.Instantiate(restoreButtonPrefab, transform);
                        RestoreButton rb = obj.GetComponent<RestoreButton>();
                        RoyalePropData data = GameData.getSingleData<RoyalePropData>(item);
                        rb.txtTitle.text = data.Title;
                        rb.ID = item;
                        rb.icon.sprite = Resources.Load<Sprite>(data.Image);
                        rb.txtCount.text = t.propDic[item] + "";
                    }
                }
            }
        }
    }
}
