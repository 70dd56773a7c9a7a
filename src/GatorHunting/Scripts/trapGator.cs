/*
 * One trap's data: its sprites and object, state, timers, owner, bait slot and bonus, and gator
 * and bait types.
 */
using UnityEngine;

public struct trapGator
{
	public GameObject spriteMain, spriteArrow, spriteScreenArrow, mainObj;
	public trapStatesEnum trapState;
	public float timer, deadTimer;
	public int ownerID, baitSlot, attractBonusPercent;
	public gatorTypes attractGatorType, gatorType;
	public baitTypes baitType;
}
