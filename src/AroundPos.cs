/*
 * Holds the transform of the actor doing the surrounding, plus a map from long keys to float
 * angles and a list of angles, both created empty by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

public class AroundPos
{

    #region VARIABLE
    private const float MARGIN = 2.0f;//此为包围盒大小
    private Transform actor;//谁在包围
    private Dictionary<long, float> allRole;//所有正在围绕角色
    private List<float> allPos;//角度列表
    private Collider selfCollider;
    #endregion

    public AroundPos(Transform tr)
    {
        actor = tr;
        allRole = new Dictionary<long,float>();
        allPos = new List<float>();
    }
}
