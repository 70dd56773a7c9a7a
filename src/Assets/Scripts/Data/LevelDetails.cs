/// <summary>
/// Plain level data: two texts, a required level, and EXP and SwampBucks amounts for places 1 to 4.
/// </summary>
public struct LevelDetails
{
	public string DisplayName, Description;
	public int RequiredLevel;
	public int EXP_place_1, EXP_place_2, EXP_place_3, EXP_place_4;
	public int SwampBucks_place_1, SwampBucks_place_2, SwampBucks_place_3, SwampBucks_place_4;
}
