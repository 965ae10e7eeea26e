using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 符文页: the rune page buttons (RunePageItem) and the rune slots of the page shown (RuneItem),
/// both found under this panel in order. A slot opens the rune select panel; the runes equipped on
/// each page are kept per page.
/// </summary>
public class RunePanelController : MonoBehaviour
{
    [System.NonSerialized]
    public int currentRunePage;
    /// <summary>
    /// Player level each slot needs, by slot index; slots past the list are always open.
    /// </summary>
    public int[] slotUnlockLevels = { 0, 0, 0, 5, 10, 15 };
    public RuneSelectPanelController runeSelectPanel;

    void OnEnable()
    {
        currentRunePage = GlobalManager.getUserData().SelectRunePage;
        loadData();
    }

    /// <summary>
    /// Marks the page shown and fills its slots: locked, empty, or the equipped rune's image.
    /// </summary>
    public void loadData()
    {
        RunePageItem[] pages = GetComponentsInChildren<RunePageItem>(true);
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].page = i;
            pages[i].txtPage.text = (i + 1).ToString();
            pages[i].image.color = i == currentRunePage ? Color.white : new Color(165 / 255f, 165 / 255f, 165 / 255f);
        }

        RuneItem[] slots = GetComponentsInChildren<RuneItem>(true);
        List<int> equipped = GetEquippedRunes(currentRunePage, slots.Length);
        for (int i = 0; i < slots.Length; i++)
        {
            RuneData rune = equipped[i] > 0 ? GameData.getSingleData<RuneData>(equipped[i]) : null;
            slots[i].Index = i;
            slots[i].SetData(IsSlotUnlocked(i), rune != null ? rune.Image : null);
            slots[i].onRuneClicked = onRuneClicked;
        }
    }

    bool IsSlotUnlocked(int index)
    {
        return index >= slotUnlockLevels.Length || GlobalManager.getUserData().Level >= slotUnlockLevels[index];
    }

    void onRuneClicked(int index, RuneItem item)
    {
        if (!IsSlotUnlocked(index))
        {
            TipsManager.Show(string.Format("等级{0}解锁", slotUnlockLevels[index]));
            return;
        }
        runeSelectPanel.Show(this, currentRunePage, index);
    }

    /// <summary>
    /// Rune ids equipped on a page of the saved user (UserData.RunePages), one per slot (0: empty),
    /// at least slotCount long.
    /// </summary>
    public static List<int> GetEquippedRunes(int page, int slotCount)
    {
        List<List<int>> pages = GlobalManager.getUserData().RunePages;
        List<int> runes = page < pages.Count ? new List<int>(pages[page]) : new List<int>();
        while (runes.Count < slotCount)
        {
            runes.Add(0);
        }
        return runes;
    }

    public static void SaveEquippedRunes(int page, List<int> runes)
    {
        UserData user = GlobalManager.getUserData();
        while (user.RunePages.Count <= page)
        {
            user.RunePages.Add(new List<int>());
        }
        user.RunePages[page] = runes;
        GlobalManager.saveUserData(user);
    }
}
