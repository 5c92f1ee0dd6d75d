using ComponentEngine;
using UnityEngine;

/// <summary>
/// A scene event of ti_scene_shijian (a trap, a gate, a spawn trigger). The vectors are fields so
/// the loader can set their parts one by one.
/// </summary>
public class SceneEvent
{
	public int iEventId;
	public float fTriggerRadius;
	public string strParms;
	public int iPartition;
	public EEventType eventType;
	public Vector3 bornPos;
	public Vector3 bornDir;
	public Vector3 scale;
	public string strModel;
	public string strNextPartition;
	public string strNextConvey;
}
