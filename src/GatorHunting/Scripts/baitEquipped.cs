/// <summary>
/// One equipped bait's data: item ids, bait and attracted gator types, a bonus percent, and timing,
/// chance and damage numbers.
/// </summary>
public struct baitEquipped
{
	public int num;
	public string ownItemID, storeItemBait;
	public baitTypes baitID;
	public gatorTypes gatorTypeAttract;
	public int gatorBonusPercent;
	public float attractTime, escapeTime, failChance, damage, damageReductionPercent, slowPercent;
}
