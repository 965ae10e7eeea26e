/*
 * Runs a lucky-draw board of 14 prize cells laid around the border of a 4 by 5 grid. Start builds
 * the cells clockwise from suppliesData, so with the shown data the imageList index, the
 * suppliesItems index and the index GetThing returns all name the same cell. AdsFinished or
 * ExchangeFiveButtonClick resets the lap counters and calls RotateLuckPanel, which draws the prize
 * up front. Update then steps a highlight around the ring, speeding up and then slowing down by
 * lap. It stops on the drawn cell once five laps are done and opens getPanel.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 物资幸运面板
/// </summary>
public class SuppliesLuckPanel : BelvoTix.MonoBehaviourBase
{
    public GameObject prefab;
    public GameObject panel;
    /// <summary>
    /// True while the highlight is stepping; Update does nothing while it is false.
    /// </summary>
    private bool start;
    /// <summary>
    /// rotateTime holds the seconds gathered since the last step, rotateInterval is the current
    /// step delay that Update changes each step, and rotateNumber is the ring index to highlight
    /// next.
    /// </summary>
    private float rotateTime;
    private float rotateInterval = 0.2f;
    private int rotateNumber;

    /// <summary>
    /// Number of ring cells, set in Start. HighlightCell and the lap wrap in Update treat it as
    /// imageList's count.
    /// </summary>
    private int length;
    [System.NonSerialized]
    public List<GameObject> imageList = new List<GameObject>();

    public GameObject loadingPanel;
    public GameObject getPanel;
    public GameObject suppliesPanel;

    public AudioClip clip;
    public Button btnAds;
    /// <summary>
    /// Completed laps in the current spin. Update uses it to choose the speed-up, steady, slow-down
    /// and stop-allowed phases.
    /// </summary>
    public int startRotateCount = 0;
    /// <summary>
    /// Ring index of the drawn prize, written through GetThing's out parameter. Update stops when
    /// the highlight reaches it.
    /// </summary>
    private int selectThingIndex = 0;
    /// <summary>
    /// Holds one inner list per ring cell, in ring order. Within a list, the first entry that
    /// qualifies is used, which lets an owned tank give way to the next entry. The shown
    /// Probability values add up to 1.
    /// </summary>
    public static SuppliesData suppliesData = new SuppliesData()
    {
        Row = 4,
        Colunm = 5,
        ScreenHeightRate = 0.5f,
        GridSpacingRate = 0.15f,
        TopOffset = 60,
        suppliesItems = new List<List<SuppliesItemData>>()
        {
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-gem",
                    Description = "宝石1个",
                    ThingCategory = ThingCategory.Gem,
                    ThingCount = 1,
                    Remarks =null,
                    Probability = 0.05F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币28个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 28,
                    Remarks =null,
                    Probability = 0.13F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-debris",
                    Description = "碎片10个",
                    ThingCategory = ThingCategory.Shard,
                    ThingCount = 10,
                    Remarks =null,
                    Probability = 0.05F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币48个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 48,
                    Remarks =null,
                    Probability = 0.13F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币188个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 188,
                    Remarks =null,
                    Probability =0.064F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-debris",
                    Description = "碎片18个",
                    ThingCategory = ThingCategory.Shard,
                    ThingCount = 18,
                    Remarks =null,
                    Probability = 0.064F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币588个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 588,
                    Remarks =null,
                    Probability = 0.038F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-gem",
                    Description = "宝石6个",
                    ThingCategory = ThingCategory.Gem,
                    ThingCount = 6,
                    Remarks =null,
                    Probability = 0.036F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币68个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 68,
                    Remarks =null,
                    Probability = 0.13F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-debris",
                    Description = "碎片58个",
                    ThingCategory = ThingCategory.Shard,
                    ThingCount = 58,
                    Remarks =null,
                    Probability = 0.038F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币88个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 88,
                    Remarks =null,
                    Probability = 0.13F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-debris",
                    Description = "碎片288个",
                    ThingCategory = ThingCategory.Shard,
                    ThingCount = 288,
                    Remarks =null,
                    Probability = 0.006F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    // Remarks carries the tank ID, 5, which CreateObject and GetThing look up
                    // among the user's unlocked Heros. Once that tank is unlocked, the gem entry
                    // after it takes the cell.
                    ImageName = "Textures/UI/Shared/iconTank",
                    Description = "火凤凰坦克",
                    ThingCategory = ThingCategory.Tank,
                    ThingCount = 1,
                    Remarks =5,
                    Probability = 0.006F
                },
                new SuppliesItemData()
                {
                    ImageName = "Graphics/UI/ui-icon-gem",
                    Description = "宝石30个",
                    ThingCategory = ThingCategory.Gem,
                    ThingCount = 30,
                    Remarks =null,
                    Probability = 0.006F
                }
            },
            new List<SuppliesItemData>()
            {
                new SuppliesItemData()
                {
                    ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01",
                    Description = "金币108个",
                    ThingCategory = ThingCategory.Gold,
                    ThingCount = 108,
                    Remarks =null,
                    Probability = 0.128F
                }
            }
        }, 
    };



    private int thingIndex = 0;

    /// <summary>
    /// The ad button is shown only if AdsMain.isLoad is true when the panel is enabled; it isn't
    /// rechecked while the panel stays open.
    /// </summary>
    void OnEnable()
    {
        if (AdsMain.isLoad == true)
        {
            btnAds.gameObject.SetActive(true);
        }
        else
        {
            btnAds.gameObject.SetActive(false);
        }
    }


    private void InitProbilityPanelList()
    {
    }



    // Use this for initialization
    void Start()
    {



        #region 方法二
        int width = 1600-300;
        // The prefab's width-to-height ratio, so cells keep the prefab's aspect when scaled to the
        // computed row height.
        float w1 = prefab.GetComponent<RectTransform>().sizeDelta.x / prefab.GetComponent<RectTransform>().sizeDelta.y;
        // The 1300-unit width times ScreenHeightRate gives 650 units, shared by four rows and
        // three gaps of GridSpacingRate each. That makes height = 650 / 4.45 ≈ 146.1.
        float height = width * suppliesData.ScreenHeightRate / (suppliesData.Row + suppliesData.Row * suppliesData.GridSpacingRate - suppliesData.GridSpacingRate);

        float w = w1 * height;

        // Columns step by 1.15w, so column 0 sits at -2.3w and column 4 at +2.3w, symmetric around
        // x = 0.
        float startX = -(w * (2 + 2 * suppliesData.GridSpacingRate));

        // Rows step down by 1.15 × height from 1.3 × height. For example, height ≈ 146.1 puts row
        // 0 at ≈ 189.9 and row 3 at ≈ -314.0.
        float startY =  2 * (height + height * suppliesData.GridSpacingRate) - height;

        // Border cells only: 5 × 4 minus the 3 × 2 interior gives 14. suppliesItems needs at least
        // this many lists, because CreateObject indexes it by creation count.
        length = suppliesData.Colunm * suppliesData.Row - (suppliesData.Colunm - 2) * (suppliesData.Row - 2);

        // The four loops walk the border clockwise: top row (0,1)..(0,4), right column
        // (1,4)..(3,4), bottom row (3,3)..(3,0), then left column (2,0)..(0,0). That makes 4 + 3 +
        // 4 + 3 = 14 cells, with the top-left corner created last.
        int k = 0;
        int m = 0;
        while (m + 1 < suppliesData.Colunm)
        {
            CreateObject(k, ++m, w, height, startX, startY);
        }

        while (k + 1 < suppliesData.Row)
        {
            CreateObject(++k, m, w, height, startX, startY);
        }

        while (m - 1 >= 0)
        {
            CreateObject(k, --m, w, height, startX, startY);
        }

        while (k - 1 >= 0)
        {
            CreateObject(--k, m, w, height, startX, startY);
        }
        #endregion
    }

    /// <summary>
    /// Instantiates one cell at row i, column j, fills it from the next suppliesItems list and
    /// appends it to imageList. Creation order therefore fixes both the cell's prize and its ring
    /// index.
    /// </summary>
    void CreateObject(int i, int j, float w, float h, float startX, float startY)
    {
        UserData userData = GlobalManager.getUserData();
        var suppliesItemData = suppliesData.suppliesItems[thingIndex];
        GameObject image = Instantiate(prefab);
        image.transform.SetParent(this.gameObject.transform);
        var staticControl = image.GetComponent<LuckPanelItem>();
        if (suppliesItemData != null)
        {
            // A Tank entry qualifies only when the user has no unlocked hero with the ID in
            // Remarks; any other entry qualifies at once. If nothing qualifies, the prefab's own
            // sprite and title remain.
            foreach (var item in suppliesItemData)
            {
                if (item.ThingCategory == ThingCategory.Tank)
                {
                    int tankID = (int)item.Remarks;
                    var tank = userData.Heros.FirstOrDefault(a => a.IsUnLocked && a.ID == tankID);
                    if (tank == null)
                    {
                        staticControl.image.sprite = Resources.Load<Sprite>(item.ImageName);
                        staticControl.txtTitle.text = item.Description;
                        break;
                    }
                }
                else
                {
                    staticControl.image.sprite = Resources.Load<Sprite>(item.ImageName);
                    staticControl.txtTitle.text = item.Description;
                    break;
                }
            }
                
        }    


        // The vertical step uses h for the gap, as startY does.
        image.GetComponent<RectTransform>().localPosition = new Vector3(startX + (w + w * suppliesData.GridSpacingRate) * j
            , startY - (h + h * suppliesData.GridSpacingRate) * i, 0);
        image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
        image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);

        // SetParent above keeps the world transform by default, which can leave a non-unit local
        // scale. Resetting it makes the size just set the one displayed.
        image.transform.localScale = Vector2.one;

        // The imageList index equals thingIndex before the increment, so cell n shows
        // suppliesItems[n].
        imageList.Add(image);
        thingIndex++;
    }


    // Update is called once per frame
    void Update()
    {
        // Advances the highlight one cell each time the gathered time exceeds rotateInterval. The
        // interval is adjusted before each step according to completed laps.
        if (start)
        {
            rotateTime = rotateTime + Time.deltaTime;
            if (rotateTime > rotateInterval)
            {
                // Laps 0 and 1 cut 0.05 s per step, lap 2 leaves the interval alone, laps 3 and 4
                // add 0.05 s per step, and from lap 5 it is 0.2 s. Starting from 0.2, the 28 cuts
                // reach about -1.2, so the highlight moves every frame from early lap 0 until late
                // lap 4. The 28 additions then bring the interval back to about 0.2.
                if (startRotateCount >= 3 && startRotateCount <= 4)
                {
                   rotateInterval = rotateInterval + 0.05f;
                }
                if (startRotateCount <= 1)
                {
                    rotateInterval = rotateInterval - 0.05f;
                }

                if (startRotateCount > 4)
                {
                    rotateInterval = 0.2f;
                }

                // The current cell is highlighted before the stop check, so the stopping cell is
                // the one left highlighted.
                HighlightCell(rotateNumber);
                

                // Stopping is allowed only from lap 5, so the highlight passes the prize five
                // times first; getPanel opens 1.5 s later. The counters and sound below still run
                // on this step.
                if (rotateNumber == selectThingIndex && startRotateCount > 4)
                {
                    start = false;
                    Invoke("DelayShowGetPanel", 1.5f);
                    
                }

                // Wrap after the last ring cell and count a completed lap.
                if (rotateNumber == length-1)
                {
                    rotateNumber = 0;
                    startRotateCount = startRotateCount + 1;
                }
                else
                {
                    rotateNumber = rotateNumber + 1;
                }
               
                // Resetting rather than subtracting drops any time left over beyond the interval.
                // A sound plays on every step.
                rotateTime = 0;
                playSoundEffect(clip);
            }
           
        }
    }


    private void DelayShowGetPanel()
    {
        getPanel.SetActive(true);
    }

    /// <summary>
    /// Tints cell s grey (200/255 on every channel) and returns the previous cell to white at alpha
    /// 200/255. For s = 0 the previous cell is index length - 1, matching Update's wrap.
    /// </summary>
    void HighlightCell(int s)
    {
        if (s == 0)
        {
            imageList[length - 1].GetComponent<Image>().color = new Color(1, 1, 1, 200.0f / 255.0f);
            imageList[0].GetComponent<Image>().color = new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f);
        }
        else
        {
            imageList[s - 1].GetComponent<Image>().color = new Color(1, 1, 1, 200.0f / 255.0f);
            imageList[s].GetComponent<Image>().color = new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f);
        }
      
    }


    /// <summary>
    /// Picks a prize by cumulative weight. It first builds one entry per cell with the same
    /// qualifying rule as CreateObject, then adds Probability × 1000 per entry until random fits.
    /// With random = 200 the totals run 50, 180, 230, so the shard entry at index 2 is chosen. If
    /// random exceeds every total, the result is null.
    /// </summary>
    SuppliesItemData GetThing(float random, out int selectThingIndex)
    {
        SuppliesItemData result = null;
        UserData userData = GlobalManager.getUserData();
        

        var suppliesItemDataList = new List<SuppliesItemData>();
        foreach (var suppliesItemDatas in suppliesData.suppliesItems)
        {
            foreach (var suppliesItemData in suppliesItemDatas)
            {
                if (suppliesItemData.ThingCategory == ThingCategory.Tank)
                {
                    int tankID = (int)suppliesItemData.Remarks;
                    var tank = userData.Heros.FirstOrDefault(a => a.IsUnLocked && a.ID == tankID);
                    if (tank == null)
                    {
                        suppliesItemDataList.Add(suppliesItemData);
                        break;
                    }
                }
                else
                {
                    suppliesItemDataList.Add(suppliesItemData);
                    break;
                }
            }
        }

        // Scaling by 1000 matches the integer draw of 1 to 1000 in RotateLuckPanel.
        float max = 0;
        selectThingIndex = 0;
        foreach (var item in suppliesItemDataList)
        {
            max = max + item.Probability * 1000;
            if (random <= max)
            {
                result = item;
                break;
            }
            selectThingIndex = selectThingIndex + 1;
        }
        return result;
    }


    /// <summary>
    /// Only requests an ad, and only when one is loaded. It doesn't start a spin itself;
    /// AdsFinished prepares and starts it.
    /// </summary>
    public void ExchangeOneButtonClick()
    {
        playSoundEffect("sound-ui-opera");
        if (AdsMain.isLoad == true)
        {
            AdsMain.adsCategory = ADSSceneCategory.Supplies;

            AdsManager.ShowAds();
        }
    }

    /// <summary>
    /// Starts a one-item spin. It resets the lap and position counters so Update runs the full
    /// five-lap profile from cell 0, shows loadingPanel and sets getCount to 1 before drawing.
    /// </summary>
    public void AdsFinished()
    {
        start = true;
        startRotateCount = 0;
        rotateNumber = 0;
        loadingPanel.SetActive(true);
        var getPanelComponent = getPanel.GetComponent<BelvoTix.SuppliesGetPanel>();
        getPanelComponent.getCount = 1;
        RotateLuckPanel();
    }

    /// <summary>
    /// Draws the prize before the animation, so Update knows where to stop, and stores it on
    /// getPanel's SuppliesGetPanel. It doesn't reset startRotateCount or rotateNumber, so callers
    /// must do that first.
    /// </summary>
    public void RotateLuckPanel()
    {
        // The int overload of Range excludes its upper bound, so this draws 1 to 1000 inclusive.
        int random = UnityEngine.Random.Range(1, 1000 + 1);
        var thing = GetThing(random, out selectThingIndex);

        var getPanelComponent = getPanel.GetComponent<BelvoTix.SuppliesGetPanel>();

        getPanelComponent.thing = thing;

        start = true;
        RecoveDefaultState();
    }

    /// <summary>
    /// Returns every cell to white at alpha 200/255, clearing the highlight left by the last spin.
    /// </summary>
    public void RecoveDefaultState()
    {
        foreach (var item in imageList)
        {
            item.GetComponent<Image>().color = new Color(1, 1, 1, 200.0f / 255.0f);
        }
    }

    /// <summary>
    /// Costs 4 gems, sets getCount to 5 and starts a spin the same way AdsFinished does.
    /// RotateLuckPanel still draws a single item per call.
    /// </summary>
    public void ExchangeFiveButtonClick()
    {
        playSoundEffect("sound-ui-opera");
        int cost = 4;
        UserData userData = GlobalManager.getUserData();
        if (userData.CurrencyGem >= cost)
        {
            start = true;
            startRotateCount = 0;
            rotateNumber = 0;
            loadingPanel.SetActive(true);
            var getPanelComponent = getPanel.GetComponent<BelvoTix.SuppliesGetPanel>();
            getPanelComponent.getCount = 5;
            RotateLuckPanel();
            // Gems are deducted after the spin has started; the check above uses the balance read
            // before it.
            GlobalManager.AddCurrencyGem(-cost);
        }
        else
        {
            // With too few gems no spin starts. A confirm dialog offers the store instead, and its
            // cancel callback does nothing.
            string msg = "宝石不足,去购买？";
            TipsUtils.ShowConifrmPanel(msg, () =>
            {
                var mainUIController = FindObjectOfType<MainUIController>();
                mainUIController.ShowStorePanel();
            }, () =>
            {
            }, true);
        }
    }

    /// <summary>
    /// Hides suppliesPanel rather than this object.
    /// </summary>
    public void CloseClick()
    {
        suppliesPanel.gameObject.SetActive(false);
        playSoundEffect("sound-ui-opera");
    }



}
