using System.Collections.Generic;

/// <summary>
/// 符文配置: level 2 runes are made from a recipe (RuneComposites), level 1 runes are bought for
/// Price gold; AdditionalAttributes are the stats an equipped rune adds to the battle tank.
/// </summary>
public class RuneData
{
    public int ID;
    public string Title;
    public string Description;
    public string Image;
    public int Level;
    public int Price;
    public List<RuneCompositeData> RuneComposites;
    public List<DecorationAdditionalAttribute> AdditionalAttributes;
}

/// <summary>
/// One recipe ingredient: Count runes of the id in Remark (RuneCompositeCategory.Rune) or Count
/// shards (RuneCompositeCategory.Shard).
/// </summary>
public class RuneCompositeData
{
    private object remark;

    public int RuneCompositeCategory;
    public int Count;

    /// <summary>
    /// Read as <c>(int)Remark</c>; a whole number read from JSON comes as a long, so it is kept as
    /// an int.
    /// </summary>
    public object Remark
    {
        get { return remark; }
        set { remark = value is long ? (object)(int)(long)value : value; }
    }
}
