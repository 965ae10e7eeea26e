/// <summary>
/// A battle-royale prop (Data/RoyalePropData.json). Category is a RoyalePropGategory; Count is how
/// many tries each building point gets; a tank carries at most CarryCount, and drops one prop for
/// every DozenCount it held when it dies.
/// </summary>
public class RoyalePropData
{
    public int ID;
    public string Title;
    /// <summary>Resources path of the icon in the prop bar.</summary>
    public string Image;
    public string Prefabs;
    public int Category;
    public int Count;
    public int CarryCount;
    public int DozenCount;
}
