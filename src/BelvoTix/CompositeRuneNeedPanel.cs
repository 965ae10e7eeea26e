/*
 * Shows the recipe for one rune and crafts that rune from the player's saved runes and shards.
 * Each time the panel becomes active, it reads currentRuneID and rebuilds one row per ingredient.
 * The craft button checks every ingredient against the user data. If all are sufficient, it adds
 * one rune, shows a reward popup, deducts the ingredients and raises onGetNewRune. If any
 * ingredient falls short, it offers to open the store instead, and after a purchase it redraws the
 * rows and raises onGetNewRune again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRuneNeedPanel : MonoBehaviourBase
    {
        /// <summary>
        /// OnEnable reads this ID, so the caller must set it before activating the panel, as
        /// CompositeRuneRunePanel does before calling Show.
        /// </summary>
        [NonSerializedAttribute]
        public int currentRuneID;

        public Text txtTitle;
        public Image runeImage;
        public Text txtDes;
        public GameObject needContent;
        public GameObject compositeRuneNeedItem;
        public Button compositeButton;
        public GameObject resultPanel;
        public GameObject runePanel;

        /// <summary>
        /// Raised after a successful craft and after a store purchase made from this panel, so
        /// listeners can refresh their own counts.
        /// </summary>
        public Action onGetNewRune;

        void Start()
        {
            // The listener is added once in Start, while OnEnable may run many times, so each
            // click calls CompositeOK only once.
            compositeButton.onClick.AddListener(()=> {
                CompositeOK();
            });
        }

        /// <summary>
        /// Runs on every activation, so owned counts are redrawn whenever the panel reopens. This
        /// includes when the reward popup's callback reactivates it.
        /// </summary>
        void OnEnable()
        {
            RuneData data = GameData.getSingleData<RuneData>(currentRuneID);
            Init(data);
        }
     
        private void Init(RuneData data)
        {
            UserData userData = GlobalManager.getUserData();
            txtTitle.text = data.Title;
            runeImage.sprite = Resources.Load<Sprite>(data.Image);
            txtDes.text = data.Description;

            // Without this clear, rows from the previously shown rune would pile up under the new
            // ones.
            needContent.RemoveAllChildren();

            if (data.RuneComposites!=null)
            {
                foreach (var item in data.RuneComposites)
                {
                    // The integer category is cast to the enum. Categories other than Rune and
                    // Shard get no row.
                    RuneCompositeCategory category = (RuneCompositeCategory)item.RuneCompositeCategory;
                    switch (category)
                    {
                        case RuneCompositeCategory.Rune:
                            GameObject go = Instantiate(compositeRuneNeedItem, Vector3.zero, Quaternion.identity);
                            CompositeRuneNeedItem needItem = go.GetComponent<CompositeRuneNeedItem>();
                            // For rune ingredients, Remark holds the ingredient rune's ID, which
                            // is looked up for its icon and title.
                            int runeid = (int)item.Remark;
                            RuneData need = GameData.getSingleData<RuneData>(runeid);
                            needItem.image.sprite = Resources.Load<Sprite>(need.Image);
                            needItem.txtDes.text = need.Title;
                            needItem.txtCount.text = item.Count.ToString();
                            // The last label shows how many of that rune the player currently
                            // owns, or 0 if the player has no entry for it.
                            needItem.txtLast.text = "剩余:" + GetUserRuneCount(runeid).ToString()+"个";
                            go.transform.SetParent(needContent.transform, false);
                            break;
                        case RuneCompositeCategory.Shard:
                            GameObject go2 = Instantiate(compositeRuneNeedItem, Vector3.zero, Quaternion.identity);
                            CompositeRuneNeedItem needItem2 = go2.GetComponent<CompositeRuneNeedItem>();
                            // Shard ingredients have no RuneData, so they use a fixed icon and
                            // label and read the count from UserData.ShardCount.
                            needItem2.image.sprite = Resources.Load<Sprite>("Graphics/UI/ui-icon-debris");
                            needItem2.txtDes.text = "能量碎片";
                            needItem2.txtCount.text = item.Count.ToString();
                            needItem2.txtLast.text = "剩余:" + userData.ShardCount.ToString()+"个";
                            go2.transform.SetParent(needContent.transform, false);
                            break;
                        default:
                            break;
                    }
                }
            }
         

        }

        private void CompositeOK()
        {
            playSoundEffect("sound-ui-opera");

            // Runs in this order: add the crafted rune, hide the panel, show the reward, then
            // deduct ingredients. ReduceComposite re-checks each ingredient before subtracting.
            if (IsCompositeEnough(currentRuneID))
            {
                AddRune(currentRuneID, 1);
                // Hidden so the reward popup shows alone. The popup's completion callback
                // reactivates it, which re-runs OnEnable and redraws the counts.
                this.gameObject.SetActive(false);

                RuneData rune = GameData.getSingleData<RuneData>(currentRuneID);

                RewardContent content= new RewardContent()
                {
                    Title = "获得",
                    Tip = rune.Title,
                    Icon = Resources.Load<Sprite>(rune.Image)
                };

                RewardsNotifyManager.Show(content,()=> {
                    this.gameObject.SetActive(true);
                });
                ReduceComposite(currentRuneID);
                if (onGetNewRune!=null)
                {
                    onGetNewRune();
                }
            }
            else
            {
                // On confirm, opens the store through MainUIController and hooks the store's
                // purchase callback so this panel can refresh afterward.
                TipsUtils.ShowConifrmPanel("材料不足,去购买？", () => {
                    MainUIController main = FindObjectOfType<MainUIController>();
                    main.ShowStorePanel();
                    GameObject store= main.storePanel;
                    if (store!=null)
                    {
                        StorePanel panel = store.GetComponent<StorePanel>();
                        // This is an assignment, not +=, so it replaces any handler the store
                        // already had. The rows are rebuilt only if this panel is still active in
                        // the hierarchy.
                        panel.onBuySuccess = () => {
                            if (this.gameObject.activeInHierarchy)
                            {
                                // Calling OnEnable directly re-runs Init with the current rune, so
                                // the owned counts reflect the purchase.
                                OnEnable();
                            }
                            if (onGetNewRune != null)
                            {
                                onGetNewRune();
                            }
                        };
                    }
                  

                }, () => { }, true);
            }
        }

        private int GetUserRuneCount(int runeID)
        {
            // Returns 0 when RunesAvaiable has no entry for the ID, so a missing entry is treated
            // as owning none.
            int hasCount = 0;
            UserData userData = GlobalManager.getUserData();
            UserRuneCount runes = userData.RunesAvaiable.FirstOrDefault(a=>a.RuneID==runeID);
            if (runes!=null)
            {
                hasCount = runes.Count;
            }
            return hasCount;
        }

        /// <summary>
        /// 判断配方是否足够
        /// </summary>
        private bool IsCompositeEnough(int runeID)
        {
            // Returns false for a null or empty recipe. Otherwise it returns false if any Rune or
            // Shard ingredient needs more than the player owns, and the loop does not stop early.
            // Example: the recipe needs 3 of rune 5 and 10 shards, and the player owns 3 and 8.
            // The rune passes (3 > 3 is false), the shards fail (10 > 8), so the result is false.
            // Unknown categories never block crafting.
            bool isTrue = true;
            RuneData rune= GameData.getSingleData<RuneData>(runeID);
            List<RuneCompositeData> list = rune.RuneComposites;
            if (list!=null&&list.Count>0)
            {
                foreach (var item in list)
                {
                    RuneCompositeCategory category = (RuneCompositeCategory)item.RuneCompositeCategory;
                    switch (category)
                    {
                        case RuneCompositeCategory.Rune:
                            int itemId = (int)item.Remark;
                            int count= GetUserRuneCount(itemId);
                            if (item.Count> count)
                            {
                                isTrue = false;
                            }
                            break;
                        case RuneCompositeCategory.Shard:
                            UserData userData = GlobalManager.getUserData();
                            if (item.Count>userData.ShardCount)
                            {
                                isTrue = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                isTrue = false;
            }
            return isTrue;
            
        }


        /// <summary>
        /// 合成之后减少
        /// </summary>
        private void ReduceComposite(int runeID)
        {
            // Subtracts each ingredient only if the player still owns enough. Rune counts are
            // changed in place on the matching UserRuneCount and saved after each one; for
            // example, owning 5 with 3 required leaves 2. Shards go through
            // GlobalManager.AddShareCount with a negative amount.
            UserData userData = GlobalManager.getUserData();
            RuneData rune = GameData.getSingleData<RuneData>(runeID);
            List<RuneCompositeData> list = rune.RuneComposites;
            if (list!=null&& list.Count>0)
            {
                foreach (var item in list)
                {
                    RuneCompositeCategory category = (RuneCompositeCategory)item.RuneCompositeCategory;
                    switch (category)
                    {
                        case RuneCompositeCategory.Rune:
                            int itemId = (int)item.Remark;
                            int count = GetUserRuneCount(itemId);
                            if (item.Count <= count)
                            {
                                UserRuneCount runes = userData.RunesAvaiable.FirstOrDefault(a => a.RuneID == itemId);
                                if (runes != null)
                                {
                                    runes.Count -= item.Count;
                                    GlobalManager.saveUserData(userData);
                                }
                            }
                        break;
                        case RuneCompositeCategory.Shard:
                            if (item.Count <= userData.ShardCount)
                            {
                             
                                GlobalManager.AddShareCount(-item.Count);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public static void AddRune(int runeID,int count)
        {
            // If the player has no entry for the rune, one is created with count 0 and added
            // before being incremented. So a first rune with count 1 ends at Count 1. The user
            // data is saved afterward.
            UserData userData = GlobalManager.getUserData();
            UserRuneCount runes = userData.RunesAvaiable.FirstOrDefault(a => a.RuneID == runeID);
            if (runes == null)
            {
                runes = new UserRuneCount() { RuneID = runeID };
                userData.RunesAvaiable.Add(runes);
            }
            runes.Count += count;
            GlobalManager.saveUserData(userData);
        }

        public void CloseButton()
        {
            // Returns to the rune list by hiding this panel and reactivating runePanel.
            playSoundEffect("sound-ui-opera");
            this.gameObject.SetActive(false);
            runePanel.SetActive(true);
        }


    }
}
