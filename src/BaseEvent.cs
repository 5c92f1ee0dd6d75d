/*
 * Plain data record with no behavior: a drop id, a type, an int array and a float array.
 */
using UnityEngine;
public class BaseEvent
{
	public const int MAX_COUNT = 7;
	public int 		iDropId; // 掉落ID
	public int 		iType;
	public int[] 	propIds;
	public float[]	propPros;
}
