/*
 * Plain data for one monster placement in a scene: identity, template, partition, spawn pose,
 * event, AI and patrol names, and refresh timing.
 */
using UnityEngine;
public class SceneMonster
{
	public int iMonster;
	public string strName;
	public int iTemplateId;
	public int iPartition;
	public int iSerialNumber;
	public Vector3 bornPos;
	public Vector3 dir;
	public string strEvent;
	public string strAiScript;
	public string strPatrol;
	public int iRefreshTime;
	public float iRefreshInter;
	public bool isPartitionBoss;
}
