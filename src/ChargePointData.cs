using System.Collections.Generic;

/// <summary>
/// 充值点: one store item. Price is in gold or gems for those currencies, in fen (600 = ¥6) for
/// real money (CurrencyCategory 3, bought by ProductID). ChargeCategory is the store tab; Things are
/// handed over when the item is paid.
/// </summary>
public class ChargePointData
{
    public int ID;
    public string Title;
    public string Description;
    public string Image;
    public int Price;
    public int CurrencyCategory;
    public int ChargeCategory;
    public string ProductID;
    public bool IsRepeat;
    public List<SuppliesItemData> Things;
}
