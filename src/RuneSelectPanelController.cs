using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the rune for one slot of a rune page: lists the runes the player owns (RuneSelectItem);
/// select marks one, AddRune (the confirm button) equips it, unequip empties the slot. A rune can be
/// in as many slots of a page as the player owns of it. Below them, the runes sold for gold
/// (RuneBuyItem).
/// </summary>
public class RuneSelectPanelController : MonoBehaviour
{
    public GameObject content;
    public GameObject runeSelectItemPrefab;
    public GameObject runeBuyItemPrefab;

    private RunePanelController runePanel;
    private int page;
    private int slot;
    private int selectedRuneID;

    public void Show(RunePanelController runePanel, int page, int slot)
    {
        this.runePanel = runePanel;
        this.page = page;
        this.slot = slot;
        selectedRuneID = 0;
        gameObject.SetActive(true);
        loadData();
    }

    void loadData()
    {
        GameObjectEx.RemoveAllChildren(content);
        List<int> equipped = RunePanelController.GetEquippedRunes(page, slot + 1);
        foreach (UserRuneCount owned in OwnedRunes())
        {
            RuneData data = GameData.getSingleData<RuneData>(owned.RuneID);
            GameObject go = Instantiate(runeSelectItemPrefab, content.transform);
            RuneSelectItem item = go.GetComponent<RuneSelectItem>();
            item.data = data;
            item.runeImage.sprite = Resources.Load<Sprite>(data.Image);
            item.titleText.text = data.Title;
            item.descText.text = data.Description;
            item.countText.text = "x" + owned.Count;

            bool inSlot = equipped[slot] == data.ID;
            item.unequipButton.gameObject.SetActive(inSlot);
            item.selectButton.gameObject.SetActive(!inSlot);
            Image selectImage = item.selectButton.GetComponent<Image>();
            if (selectImage != null)
            {
                selectImage.color = data.ID == selectedRuneID ? new Color(137 / 255f, 1f, 132 / 255f) : Color.white;
            }
            item.selectButton.onClick.AddListener(() =>
            {
                selectedRuneID = data.ID;
                loadData();
            });
            item.unequipButton.onClick.AddListener(() =>
            {
                SetSlot(0);
                loadData();
            });
        }

        foreach (RuneData data in GameData.getAllData<RuneData>().Where(r => r.Price > 0))
        {
            RuneBuyItem item = Instantiate(runeBuyItemPrefab, content.transform).GetComponent<RuneBuyItem>();
            item.runeImage.sprite = Resources.Load<Sprite>(data.Image);
            item.descText.text = data.Title + " " + data.Description;
            item.priceText.text = data.Price.ToString();
            item.buyButton.onClick.AddListener(() => BuyRune(data));
        }
    }

    /// <summary>
    /// Buys one rune for its Price in gold; short of gold, offers the store.
    /// </summary>
    void BuyRune(RuneData data)
    {
        UserData user = GlobalManager.getUserData();
        if (user.Gold < data.Price)
        {
            TipsUtils.ShowConifrmPanel("金币不足,去购买？", () => FindObjectOfType<MainUIController>().ShowStorePanel(), null);
            return;
        }
        BelvoTix.CompositeRuneNeedPanel.AddRune(data.ID, 1);
        GlobalManager.AddGold(-data.Price);
        TipsManager.Show("获得" + data.Title);
        loadData();
    }

    /// <summary>
    /// Equips the marked rune (the first listed when none is marked) in the slot, and closes.
    /// </summary>
    public void AddRune()
    {
        List<UserRuneCount> owned = OwnedRunes();
        UserRuneCount rune = owned.FirstOrDefault(r => r.RuneID == selectedRuneID) ?? owned.FirstOrDefault();
        if (rune == null)
        {
            TipsManager.Show("没有可用的符文");
            return;
        }

        List<int> equipped = RunePanelController.GetEquippedRunes(page, slot + 1);
        int usedElsewhere = equipped.Where((id, i) => i != slot && id == rune.RuneID).Count();
        if (usedElsewhere >= rune.Count)
        {
            TipsManager.Show("符文数量不足");
            return;
        }

        SetSlot(rune.RuneID);
        gameObject.SetActive(false);
    }

    void SetSlot(int runeID)
    {
        List<int> equipped = RunePanelController.GetEquippedRunes(page, slot + 1);
        equipped[slot] = runeID;
        RunePanelController.SaveEquippedRunes(page, equipped);
        if (runePanel != null)
        {
            runePanel.loadData();
        }
    }

    /// <summary>
    /// The runes the player has at least one of and that are in the rune table.
    /// </summary>
    List<UserRuneCount> OwnedRunes()
    {
        List<UserRuneCount> runes = GlobalManager.getUserData().RunesAvaiable ?? new List<UserRuneCount>();
        return runes.Where(r => r.Count > 0 && GameData.getSingleData<RuneData>(r.RuneID) != null).ToList();
    }
}
