/*
 * Plain data placing one tower template in a scene, with its pose, scale and navigation points.
 */
using UnityEngine;

public class SceneTower
{
    public int iSceneId;            // 场景id
    public int iTemplateId;            // 模版id
    public int iGuid;
    public Vector3 bornPos;
    public Vector3 bornDir;
    public float fScale;
    public Vector3[] navigate_points;
}
