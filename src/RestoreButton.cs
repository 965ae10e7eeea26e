/*
 * A prop button for the local player's tank. PropClick checks PropCanUse for its ID and then
 * applies that prop's healing. A prop is used up only when the tank's life is below LifeBase, so
 * nothing happens at full life.
 */
using BelvoTix;
using UnityEngine;
using UnityEngine.UI;

public class RestoreButton : MonoBehaviour {

    public Text txtTitle;
    public int ID;
    public Image icon;
    public Text txtCount;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PropClick()
    {
        if (Tank.LocalPlayerInstance != null)
        {
            Tank t = Tank.LocalPlayerInstance.GetComponent<Tank>();
            if (t != null)
            {
                // IDs other than 4, 5 and 6 pass this check but have no effect here.
                if (t.PropCanUse(ID))
                {
                    switch (ID)
                    {
                        case 4://小钢炮 生命值满时无法使用
                            // Heals 30 at once, then consumes the prop.
                            if (t.Life < t.LifeBase)
                            {
                                t.AddLife(30);
                                t.UseProp(ID);
                            }
                            break;
                        case 5:
                            if (t.Life < t.LifeBase)
                            {
                                AddLifeBuff buff = new AddLifeBuff();
                                buff.ExecuteCategory = ExecuteCategory.周期;
                                buff.IntervalTime = 1;
                                // The buff runs every 1 second until 5 seconds from now, with a
                                // value of 12 per run.
                                buff.EndTime = Time.time + 5;
                                buff.PropID = ID;
                                buff.value = 12;
                                t.addLocalBuff(buff);
                                t.UseProp(ID);
                            }
                            break;
                        case 6:
                            if (t.Life < t.LifeBase)
                            {
                                AddLifeBuff buff = new AddLifeBuff();
                                buff.ExecuteCategory = ExecuteCategory.周期;
                                buff.IntervalTime = 2;
                                buff.EndTime = Time.time + 10;
                                buff.PropID = ID;
                                // The value is one fifth of LifeBase, e.g. 40 for a LifeBase of
                                // 200, applied every 2 seconds for 10 seconds.
                                buff.value = t.LifeBase / 5;
                                t.addLocalBuff(buff);
                                t.UseProp(ID);
                            }
                            break;
                    }
                }
            }
        }
    }
}
