namespace BelvoTix
{
    /// <summary>
    /// 坦克颜色: Color is a hex string ("#RRGGBB") for ColorUtils.hexToColor; Price is in gold.
    /// </summary>
    public class ColorData
    {
        public int ID;
        public string Color;
        public int Price;
    }
}
