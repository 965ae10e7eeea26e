using System;
using System.Collections.Generic;

/// <summary>
/// 装饰配置: ObjectCategory is the tab and slot (0 sticker, 1 trophy, 2 object, 3 bubble; one
/// decoration per slot), Category the attach point on the tank, Prefabs the model and Image the
/// icon. Price is in gold.
/// </summary>
public class DecorationData
{
    public int ID;
    public int Category;
    public int ObjectCategory;
    public string Image;
    public string Prefabs;
    public int Price;
    public List<DecorationAdditionalAttribute> AdditionalAttributes;
}

/// <summary>
/// One stat bonus: AttributeCategory is an AdditionalAttributeCategory; AttributeValue is flat for
/// Armor, Power and Life and a fraction (0.1 = 10%) for MoveSpeed and ShootSpeed.
/// </summary>
[Serializable]
public class DecorationAdditionalAttribute
{
    public int AttributeCategory;
    public float AttributeValue;
}
