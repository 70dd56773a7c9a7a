/*
 * Plain holder of weapon statistics as floats, with no behaviour.
 */
using UnityEngine;

public class GunData
{
	public float Damage_Min;
	public float Damage_Max;
	public float Critical_Chance;
	public float Range;
	public float Bullet_Speed;
	public float Clip_Size;
	public float Rate_Of_Fire;
}
