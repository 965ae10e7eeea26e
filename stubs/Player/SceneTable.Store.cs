// The host's scene table: the store panels of the lobby "Main" (store list with its tabs, gem and gold lists) and their
// row prefabs.
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void Store()
    {
        PrefabField("StorePanel.storePanelItemPrefab", null, typeof(StorePanelItem));
        PrefabField("Purchaser.storePanelItemPrefab", null, typeof(StorePanelItem));
        PrefabField("GemBuyPanel.gemBuyItemPrefabs", null, typeof(GemBuyPanelItem));
        PrefabField("GoldBuyPanel.goldBuyItemPrefabs", null, typeof(GoldBuyPanelItem));

        // The lobby's table (SceneTable.Lobby.cs) holds the closed panels; the store's scripts go on them here.
        AddTo("Main", () =>
        {
            Transform ui = GameObject.Find("UI").transform;
            // One list for both scripts: StorePanel fills it first, then Purchaser replaces the rows with ones that can pay.
            // Other panels have fields named "content" too, so this one is handed over, not found by name.
            GameObject store = ui.Find("storePanel").gameObject;
            GameObject list = Child(store, "storeList");
            store.AddComponent<StorePanel>().content = list.transform;
            store.AddComponent<Purchaser>().content = list;
            store.AddComponent<ScrollRect>().content = (RectTransform)list.transform;
            // The tabs: all, then one per ChargeCategory (0 gold, 1 gems, 2 shards).
            GameObject tabs = Child(store, "buttonPanel");
            for (int i = 0; i < 4; i++)
                Child(tabs, "tab" + i, typeof(Button), typeof(Image));
            // Both lists have a field "contenPanel": each gets its own.
            GameObject gems = ui.Find("gemBuyPanel").gameObject;
            gems.AddComponent<GemBuyPanel>().contenPanel = Child(gems, "gemList");
            GameObject gold = ui.Find("goldBuyPanel").gameObject;
            gold.AddComponent<GoldBuyPanel>().contenPanel = Child(gold, "goldList");
        });
    }
}
