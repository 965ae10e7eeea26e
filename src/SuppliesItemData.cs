/*
 * Data for the supplies grid. SuppliesData holds its layout values and a nested list of items, and
 * SuppliesItemData describes one prize.
 */
using System;
using System.Collections.Generic;
using BelvoTix;

public class SuppliesData{

	public int Row{get;set;}

	public int Colunm{ get; set;}
	
	public float ScreenHeightRate{get;set;}

	public float GridSpacingRate{ get; set;}

	public float TopOffset{ get; set;}

	public List<List<SuppliesItemData>> suppliesItems;
}

/// <summary>
/// 转盘物品
/// </summary>
public class SuppliesItemData
{
	public string ImageName{ get; set; }

	public string Description{ get; set; }

	public ThingCategory ThingCategory{ get; set; }

	public int ThingCount{ get; set; }

	/// <summary>
	/// For tank prizes, SuppliesGetPanel unboxes this as the hero ID.
	/// </summary>
	public object Remarks{ get; set; }

	public Single Probability{ get; set; }
}
