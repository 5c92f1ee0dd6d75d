/*
 * Names the physics layer numbers used by units and scene objects. It also builds a mask of
 * dynamic layers, including Unity's built-in layers 1 and 2, which the shift raycasts exclude by
 * inverting it, and offers a helper that sets a layer on an object and its children.
 */
using UnityEngine;

public static class Layers
{
	public const int LAYER_PLAYER     	=  8;			// 玩家
	public const int LAYER_MONSTER    	=  10;			// 怪物
	/// <summary>
	/// Static rather than const, and declared above LAYER_MASK_DYNAMIC. Static fields initialize in
	/// text order, so it already holds 9 when the mask initializer reads it.
	/// </summary>
	public static int LAYER_NB_MONSTER = 9;		// 不阻挡怪的人
	public const int LAYER_NPC        	= 11;			// NPC 
	public const int LAYER_MECHANISM 	= 12;		//机关
	public const int LAYER_DROP 		= 13;			//掉落物
	public const int LAYER_COLLECTION	= 14; 		//采集物
	public const int LAYER_DISCHECKER = 15;		//距离判定层
	public const int LAYER_DAEMON		= 16; 	     //随从
	public const int LAYER_TOWER		= 17; 	     //城墙
	public const int LAYER_FACILITY	= 18; 	     //城墙设施
	public const int LAYER_CROP		= 19; 	     //农田
	public const int LAYER_EVENT		= 20;		//事件
	public const int LAYER_IGNORE_COLLISION = 25; //不碰撞层
	
	public const int LAYER_MODELUI		= 31; //模型显示ui
	
	// 动态对象（需要忽略碰撞）
	public static int LAYER_MASK_DYNAMIC = (1 << 1) | (1 << 2) | (1 << LAYER_PLAYER) | (1 << LAYER_NB_MONSTER) | (1 << LAYER_MONSTER) | (1 << LAYER_NPC) | (1 << LAYER_MECHANISM)
		| (1 << LAYER_DROP) | (1 << LAYER_COLLECTION) | (1 << LAYER_DISCHECKER) | (1 << LAYER_DAEMON) | (1 << LAYER_TOWER) | (1 << LAYER_FACILITY) | (1 << LAYER_CROP) | (1 << LAYER_EVENT) | (1 << LAYER_IGNORE_COLLISION);
	
	/// <summary>
	/// A null or destroyed object is ignored. GetComponentsInChildren without includeInactive
	/// returns the object's own Transform but skips inactive children, which keep their old layer.
	/// </summary>
	public static void SetLayer(GameObject trans, int layer)
	{
		if (trans == null)
			return;
		
		Transform[] transforms = trans.GetComponentsInChildren<Transform>();
		for(int i = 0; i < transforms.Length; i++)
			transforms[i].gameObject.layer = layer;
	}
}
