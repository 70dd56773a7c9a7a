/*
 * Serializable tree built from the game data XML. World groups hold main categories with unique
 * IDs, which hold named subcategories of layout items, each keeping its value as a string.
 */
using System.Collections.Generic;

[System.Serializable]
public class CrafterExportData
{
	/// <summary>
	/// WorldData has no initializer, so it stays null unless the data supplies it.
	/// </summary>
	public List<MainCategoryDataItems> WorldData;
}

[System.Serializable]
public class MainCategoryDataItems
{
	public string Name;
	public List<MainCategoryData> MainCategoryItems = new List<MainCategoryData>();
}

[System.Serializable]
public class MainCategoryData
{
	public string Name;
	public string UniqueID;
	public List<SubCategoryData> SubCategoryItems = new List<SubCategoryData>();
}

[System.Serializable]
public class SubCategoryData
{
	public string Name;
	public List<LayoutItemData> Items = new List<LayoutItemData>();
}

[System.Serializable]
public class LayoutItemData
{
	public string LayoutItemName;
	public string Data;
}
