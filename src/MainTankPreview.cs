/*
 * Builds the tank preview for the hero marked IsBattle. It looks up that hero's TankData by ID,
 * loads the display prefab from Resources, swaps it into TankRotator, then applies the saved color
 * and decorations. Each First() call throws if nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using BelvoTix;
using BelvoTix.Utils;
using Tanks.UI;
using UnityEngine;

public class MainTankPreview : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        showPeview();
    }

    /// <summary>
    /// 显示坦克预览
    /// </summary>
    public void showPeview(bool refresh = false)
    {
        // Only the first hero with IsBattle set is shown; if none has it, First() throws.
        UserHeroData hero = GlobalManager.getUserData().Heros.Where(h => h.IsBattle).First();
        List<ColorData> colors = GameData.getAllData<ColorData>();
        List<DecorationData> decorations = GameData.getAllData<DecorationData>();
        TankData td = GameData.getAllData<TankData>().Where(t => t.ID == hero.ID).First();
        //临时加载prefab用于显示
       GameObject prefab = (GameObject)Resources.Load(td.DisplayPrefabs);
        GameObject tank = TankRotator.s_Instance.ChangeTankModel(prefab);

        TankDisplay tankDisplay = tank.gameObject.GetComponent<TankDisplay>();

        // -------- 设置皮肤 --------
        if (hero.CurrentColorID > 0)
        {
            // Runs only when CurrentColorID is positive; the stored hex string is converted to a
            // Color through ColorUtils.
            Color color = ColorUtils.hexToColor(colors.Where(c => c.ID == hero.CurrentColorID).First().Color);
            tankDisplay.SetTankColor(color);
        }

        // -------- 设置装饰 --------
        if (hero.CurrentDecorations != null && hero.CurrentDecorations.Count > 0)
        {
            foreach (int item in hero.CurrentDecorations)
            {
                tankDisplay.SetTankDecoration(decorations.Where(d => d.ID == item).First());
            }
        }
        // Resizes the render texture only when a refresh is requested, not on the first call from
        // Start.
        if (refresh)
            GetComponent<RenderTextureConsumer>().UpdateSize();
    }
}
