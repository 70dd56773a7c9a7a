/// <summary>
/// Plain data holder: the constructor copies its eight arguments into the matching public fields
/// without any checks.
/// </summary>
public class CharacterOption
{
	public string ToolID, Option, TabID, ItemID, Desc_Text, Left_Text, Right_Text;
	public int SpriteId;

	public CharacterOption(string toolID, int spriteId, string option, string tabID, string itemID, string desc, string left, string right)
	{
		ToolID = toolID;
		SpriteId = spriteId;
		Option = option;
		TabID = tabID;
		ItemID = itemID;
		Desc_Text = desc;
		Left_Text = left;
		Right_Text = right;
	}
}
