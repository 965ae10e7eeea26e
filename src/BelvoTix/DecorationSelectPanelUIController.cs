/*
 * Lets the user browse decorations of one category, try them on a display tank, buy locked ones
 * with gold and, on closing, hand back the decoration ids the tank is wearing. showPanel loads
 * category 0 the first time and records the display tank, and each category button reloads the
 * list through loadDataAndInit. Every list item reports clicks to onItemSelected, which either
 * dresses the tank or starts a purchase. closePanel asks whether to save, then calls onConfirmed
 * or onCanceled. Every try-on and the final list go through the TankDisplay component of the tank
 * passed to showPanel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tanks.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// decoration panel
    /// </summary>
    public class DecorationSelectPanelUIController : UIPanelBase
    {

        public Text txtTitle;
		public GameObject contentPanel;
		public GameObject itemPrefab;
        public GameObject unlockPanel;
        public Text priceText;
        public GameObject confirmText;
        // 坦克显示对象
        private GameObject tankDisplayObj;
        public System.Action onCanceled;
        public Button confirmButton;

        //内容数据列表
        List <DecorationData> decorationDatas;
        /// <summary>
        /// The item last clicked and whether the user owns it; tryToUnlockDecoration buys the one
        /// held here.
        /// </summary>
        DecorationData selectedDecorationData;
        bool selectedDecorationIsUnlocked;
        DecorationItem target;

        public System.Action<List<int>> onConfirmed;
        public Text txtSelect;
        public GameObject switchPanel;

        public int selectObjectCatgegory;

        /// <summary>
        /// The list is built only on the first show, so a later show keeps whichever category was
        /// loaded last.
        /// </summary>
        public void showPanel(GameObject tank, List<int> defaultDecorations )
        {
            if (decorationDatas == null)
            {
                loadDataAndInit(0);
            }
            this.Show(true);
            tankDisplayObj = tank;
        }

        public void closePanel()
        {
            //中转主界面 
            TipsUtils.ShowConifrmPanel("保存装饰？", () => { 

                gameObject.SetActive(false);
                //返回选择装饰对象
                List<Decoration> decorations = tankDisplayObj.GetComponent<TankDisplay>().decorations;
                List<int> decorationList = new List<int>();
                foreach (Decoration decoration in decorations)
                {
                    decorationList.Add(decoration.decorationID);
                }
                onConfirmed(decorationList);
            },()=> {
                gameObject.SetActive(false);
                if (onCanceled != null)
                {
                    onCanceled();
                }
            },true);
        }


        void Start () 
        {
            //绑定
            contentPanel.GetComponentInChildren<DecorationItem>().onItemSelected += onItemSelected;
            txtSelect.text = GameData.getText("22");
            txtTitle.text = GameData.getText("64");
        }
		
		void loadDataAndInit(int objectCategory)
        {
            selectObjectCatgegory = objectCategory;
            SwitchButtonState(objectCategory);
            var userData = GlobalManager.getUserData();

            if (decorationDatas == null)
            {
                // Decoration data is fetched once and reused for every category switch.
                decorationDatas = GameData.getAllData<DecorationData>();
            }

            var toggleGroup = contentPanel.GetComponent<ToggleGroup>();

            //筛选物品类型  0-贴图  1-奖杯  2- 对象 3-气泡皮肤
            var selectedDecorationData = decorationDatas.Where(a => a.ObjectCategory == objectCategory);
            // Existing rows are gathered before new ones are created, so only the previous rows
            // are destroyed.
            var itemPanelList = contentPanel.GetComponentsInChildren<DecorationItem>();

            foreach (var item in itemPanelList)
            {
                if (item.data != null)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }

            //重新设置
            foreach (var data in selectedDecorationData)
            {
                var item = GameObject.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
                item.transform.SetParent(contentPanel.transform,false);
                // An item counts as owned when its ID is in the user's Decorations; a null list
                // means nothing is owned.
                var isOwn = userData.Decorations!=null? userData.Decorations.Any(d => d == data.ID):false;
                var dItem = item.GetComponent<DecorationItem>();
                dItem.setData(data, isOwn);
                dItem.onItemSelected += onItemSelected;
                // Sharing one ToggleGroup keeps at most one item selected.
                item.GetComponent<Toggle>().group = toggleGroup;
                dItem.txtAttribute.text = getAttributeText(data);
            }
        }

        string getAttributeText(DecorationData decorationData) {
            string attributeData = string.Empty;
            if (decorationData != null&& decorationData.AdditionalAttributes!=null&&decorationData.AdditionalAttributes.Count>0)
            {
                foreach (DecorationAdditionalAttribute additionalAttribute in decorationData.AdditionalAttributes) 
                {
                    // Each matching attribute overwrites the text, so with several attributes only
                    // the last recognised one is shown. A MoveSpeed of 0.1 shows as +10 followed
                    // by the percent label, and null data or no attributes return an empty string.
                    switch ((AdditionalAttributeCategory)additionalAttribute.AttributeCategory) 
                    {
                        case AdditionalAttributeCategory.Armor:
                            attributeData = "+"+(int)additionalAttribute.AttributeValue+"护甲";
                            break;
                        case AdditionalAttributeCategory.MoveSpeed:
                            attributeData = "+"+(additionalAttribute.AttributeValue*100) + "%驾驶速度";
                            break;
                        case AdditionalAttributeCategory.Power:
                            attributeData = "+" + (int)additionalAttribute.AttributeValue  +"威力";
                            break;
                        case AdditionalAttributeCategory.Life:
                            attributeData = "+" + (int)additionalAttribute.AttributeValue +"生命";
                            break;
                        case AdditionalAttributeCategory.ShootSpeed:
                            attributeData = "+" + (additionalAttribute.AttributeValue * 100) + "%射击速度";
                            break;
                    }
                }
            }
            return attributeData;
        }

        // item选中状态改变
        void onItemSelected(int id,bool isUnlocked,DecorationItem target)
        {
            // An id of -1 means removal: it is treated as owned and takes off whatever the tank
            // wears in the current category.
            if (id == -1)
            {
                Debug.Log("remove decoration");
                selectedDecorationData = null;
                selectedDecorationIsUnlocked = true;
                this.target = target;
                unlockPanel.SetActive(false);
                confirmText.SetActive(true);
                tankDisplayObj.GetComponent<TankDisplay>().DetachTankDecoration(selectObjectCatgegory);
            }
            else
            {
                // First throws if the id is not in the loaded data. Owned decorations go on the
                // display tank right away, and others go to the purchase prompt without being put
                // on.
                var decorationData = decorationDatas.First(d => d.ID == id);
                selectedDecorationData = decorationData;
                selectedDecorationIsUnlocked = isUnlocked;
                this.target = target;
                if (isUnlocked)
                {
                    //切换装饰
                    tankDisplayObj.GetComponent<TankDisplay>().SetTankDecoration(decorationData);
                }
                else
                {
                    //解锁
                    tryToUnlockDecoration();
                }
            }
        }

        //解锁装饰
        void tryToUnlockDecoration()
        {
            // The decoration is copied into a local before the prompt, so the purchase applies to
            // the item clicked even if the selection changes while the dialog is open.
            var decorationData = selectedDecorationData;
            //显示购买面板
            ShowConifrmPanel(string.Format(GameData.getText("104"), decorationData.Price), () =>
            {
                //购买逻辑
                var userData = GlobalManager.getUserData();
                //检测是否拥有足够的金币
                if (userData.Gold < decorationData.Price)
                {
                    TipsUtils.ShowConifrmPanel("金币不足,去购买？", () => {

                        MainUIController mainui = GameObject.FindObjectOfType<MainUIController>();
                        mainui.ShowStorePanel();

                    },()=> { 
                    },true);
                    return;
                }

                //加载用户数据
                if (userData.Decorations == null)
                {
                    userData.Decorations = new List<int>();
                }
                // The id is added, the price is taken off through AddGold with a negative amount,
                // and the user data is saved. This path marks the item unlocked but does not put
                // the decoration on the tank.
                userData.Decorations.Add(decorationData.ID);
                GlobalManager.AddGold(-decorationData.Price);
                GlobalManager.saveUserData(userData);
                selectedDecorationIsUnlocked = true;

                //切换item的图标
                target.setAsUnlock();
                unlockPanel.SetActive(false);
                confirmText.SetActive(true);

                //购买弹出获得message
                RewardContent reward = new RewardContent();
                reward.Title = GameData.getText("64");
                reward.Tip = GameData.getText("61");
                reward.Icon = Resources.Load<Sprite>(decorationData.Image);
                RewardsNotifyManager.Show(reward, null);

            }, null, true);
        }

        public void SwitchButtonClick(int objectCategory) {
            loadDataAndInit(objectCategory);
        }

        /// <summary>
        /// 切换按钮状态
        /// </summary>
        void SwitchButtonState(int objectCategory)
        {
            // Every button goes back to white and the one at index objectCategory is tinted, so
            // the buttons under switchPanel must be in category order and must number more than
            // the highest category used.
            Button[] buttonArray = switchPanel.GetComponentsInChildren<Button>();
            foreach (Button button in buttonArray)
            {
                button.GetComponent<Image>().color= Color.white;
            }
            buttonArray[objectCategory].GetComponent<Image>().color = new Color(137/255f,1,132/255f);
        }
    }
}
