/*
 * Static helpers for a Unity client: they parse delimited strings into vectors and colours, search
 * transform hierarchies by name, project world points into screen or GUI rectangles, snap
 * positions onto colliders or the NavMesh, retint or reshade character renderers, and apply the
 * per-thousand combat formulas. Most methods are stateless and take everything as arguments. The
 * exception is the group of static scale fields: InitScreenScale, InitImageScale and
 * InitFightGUIScale write them, and SetImageScaleToImage and GetFightRect read them. Those Init
 * calls must therefore run, after the screen size is known, before any rectangle is converted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using ComponentEngine;
using System.Globalization;


public class Utils
{
   
    private const string EFFECT_ADD_HP = "ztx_jiaxue";
    private const string EFFECT_RELIVE = "ztx_jiaxue";
    public static string EFFECT_ROLE_LEVEL_UP = "ztx_shengji";
    public static string EFFECT_STRENGTHEN = "ui_qianghua";
    public static string EFFECT_GET_GOLDEN = "stx_jinbi";
        //攝像機最大高度
    private static float fAbsoluteHeight = 20;
    /// <summary>
    /// 获得系统当前时间
    /// </summary>
    /// <returns></returns>
    public static long GetSystemMillisecond()
    {
        // Milliseconds from midnight of the parsed 1970-01-01 to the current local time, truncated
        // to a long.
        DateTime epoch = DateTime.Parse("01/01/1970");
        return (long)(DateTime.Now - epoch).TotalMilliseconds;
    }

    /// <summary>
    /// Exponential ease-out computed as 1 - 2^(-10t): t=0 gives 0, t=0.5 gives about 0.969, and t=1
    /// gives 1 - 1/1024, just under 1.
    /// </summary>
    public static float TweenExpoEaseOut(float t)
    {
        return 1.0f * (-Mathf.Pow(2, -10 * t) + 1);
    }

    /// <summary>
    /// Quintic ease-out computed as (t-1)^5 + 1: t=0 gives 0, t=0.5 gives 1 - 0.03125 = 0.96875,
    /// and t=1 gives exactly 1.
    /// </summary>
    public static float TweenQuintEaseOut(float t)
    {
        t = t - 1.0f;
        return (t) * (t) * (t) * (t) * (t) + 1;
    }

    /// <summary>
    /// 将字符串分解成最小单元字符串数组
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string[] Str2Array(string s)
    {
        int lenth = s.Length;
        string[] strArray = new string[lenth];

        for (int i = 0; i < lenth; i++)
        {
            // Each element holds one UTF-16 char, so a character outside the BMP ends up split
            // into two surrogate strings.
            strArray[i] = s.Substring(i, 1);
        }
        return strArray;
    }

    /// <summary>
    /// Parses "x,y,z|x,z|..." into points. "1,2,3|4,5" yields (1,2,3) and (4,0,5): a two-part entry
    /// fills x and z and leaves y at 0. Single-part entries are skipped. Any component past the
    /// third is ignored.
    /// </summary>
    public static Vector3[] Str2Vector3(string s)
    {
        if (s == null || s == string.Empty)
            return null;

        string[] posArray = s.Split('|');
        if (posArray == null || posArray.Length < 1)
            return null;

        List<Vector3> posList = new List<Vector3>();
        for (int i = 0; i < posArray.Length; ++i)
        {
            string[] posxz = posArray[i].Split(',');
            // A parse failure drops only that entry, so one bad entry among good ones still
            // returns the good points.
            try
            {
                if (posxz.Length > 2)
                {
                    Vector3 pos = new Vector3(float.Parse(posxz[0], CultureInfo.InvariantCulture), float.Parse(posxz[1], CultureInfo.InvariantCulture), float.Parse(posxz[2], CultureInfo.InvariantCulture));
                    posList.Add(pos);
                }
                else if (posxz.Length > 1)
                {
                    Vector3 pos = new Vector3(float.Parse(posxz[0], CultureInfo.InvariantCulture), 0, float.Parse(posxz[1], CultureInfo.InvariantCulture));
                    posList.Add(pos);
                }
            }
            catch (Exception)
            {
            }
        }

        return posList.ToArray();
    }

    /// <summary>
    /// Depth-first preorder walk that includes parent itself. Because an existing key is never
    /// overwritten, the first transform reached with a given name wins and later same-named nodes
    /// are left out.
    /// </summary>
    public static void EnumNode(Transform parent, ref Dictionary<string, Transform> nodes)
    {
        if (!nodes.ContainsKey(parent.name))
        {
            nodes.Add(parent.name, parent);
        }

        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            EnumNode(child, ref nodes);
        }
    }

    /// <summary>
    /// Unlike the dictionary overload, the root is not added, and duplicate names are all kept.
    /// Children are appended in depth-first preorder.
    /// </summary>
    public static void EnumNode(Transform parent, ref List<Transform> nodes)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            nodes.Add(child);
            EnumNode(child, ref nodes);
        }
    }

    /// <summary>
    /// 获取文件的MD5信息
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string GetFileMD5(string fileName)
    {
        try
        {
            // FileShare.ReadWrite lets the hash be taken while another handle has the file open
            // for writing.
            FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // "x2" renders each of the 16 hash bytes as two lowercase hex digits, giving a
                // 32-character string.
                sb.Append(retVal[i].ToString("x2"));
            }
            retVal = null;
            md5 = null;
            return sb.ToString();
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing file, is logged and turns into a null return rather
            // than an exception.
            Debuger.Log(ex.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Values below 10000, negatives included, print as plain numbers. Up to 999999 the result
    /// shows units of 10000 with one truncated decimal from the thousands digit: 123456 becomes 12
    /// and 3, and 120000 becomes 12 with no decimal. From 1000000 up only the whole count of 10000s
    /// is shown, so 2345678 gives 234.
    /// </summary>
    public static string ValueFormatToMillion(int iValue)
    {
        if (iValue < 10000)
        {
            return iValue + string.Empty;
        }
        else if (iValue < 1000000)
        {
            int iWan = (int)(iValue / 10000.0f);
            int iQian = (int)((iValue % 10000.0f) / 1000.0f);
            if (iQian > 0)
                return string.Format(S._("{0}.{1}万"), iWan, iQian);
            else
                return string.Format(S._("{0}万"), iWan);
        }
        else
        {
            return string.Format(S._("{0}万"), (int)(iValue / 10000.0f));
        }
    }
    /// <summary>
    /// 缩放游戏物体
    /// </summary>
    /// <param name="trans"></params>
    /// <param name="scale"></params>
    public static void ZoomGameObject(Transform trans, float scale)
    {
        // A zero or negative factor would collapse or flip the object, so such calls are ignored.
        if (trans == null || scale <= 0)
        {
            return;
        }

        // Multiplicative, so repeated calls compound: two calls with 2 leave the object at 4 times
        // its size.
        trans.localScale *= scale;

        //相关特效也需缩放
        ParticleSystem[] pss = trans.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSys in pss)
        {
            particleSys.startSpeed *= scale;
            particleSys.startSize *= scale;
            particleSys.startLifetime *= scale;
            particleSys.emissionRate *= scale;

            if (particleSys.isPlaying)
            {
                // The buffer holds 100 entries, so at most 100 live particles are read back,
                // rescaled and written again.
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[100];
                int count = particleSys.GetParticles(particles);
                for (int i = 0; i < count; ++i)
                {
                    particles[i].size *= scale;
                    particles[i].velocity *= scale;
                    particles[i].lifetime *= scale;
                }
                particleSys.SetParticles(particles, count);
            }
        }
    }

    /// <summary>
    /// Only materials whose shader name contains "rimlight", in any case, are swapped. Transparent
    /// ones get the transparent rim-light shader, so blending is kept. Shadow receiving is turned
    /// off for every skinned renderer, whether or not any of its materials matched.
    /// </summary>
    public static void ChangeCharacterSkinShader(GameObject character)
    {
        SkinnedMeshRenderer[] smrs = character.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0, icount = smrs.Length; i < icount; ++i)
        {
            SkinnedMeshRenderer smr = smrs[i];
            // Renderer.materials hands back per-renderer material instances, so the shader swap
            // affects this character only, not other users of the shared material.
            for (int index = 0; index < smr.materials.Length; ++index)
            {
                Material material = smr.materials[index];
                string shaderName = material.shader.name.ToLower();
                if (!shaderName.Contains("rimlight"))
                    continue;
                if (shaderName.ToLower().Contains("transparent"))
                {
                    material.shader = Shader.Find("TalraLia/Transparent/RimLight");
                }
                else
                {
                    material.shader = Shader.Find("TalraLia/RimLight");
                }
            }
            smr.receiveShadows = false;
        }
    }

    public static void SetLayer(GameObject trans, int layer)
    {
        if (trans == null)
            return;
        // The default GetComponentsInChildren includes the root but skips inactive children, so
        // objects that are inactive at call time keep their old layer.
        Transform[] children = trans.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            children[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Checks direct children only and returns the first exact name match. Deeper descendants are
    /// never examined.
    /// </summary>
    public static GameObject FindGameObjectInChilds(GameObject go, string name)
    {
        if (go == null)
            return null;
        if (name == null || name == string.Empty)
            return null;
        for (int i = 0; i < go.transform.childCount; ++i)
        {
            if (go.transform.GetChild(i).name == name)
            {
                return go.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 得到名字的颜色
    /// </summary>
    /// <param name="local"></param>
    /// <param name="unitType"></param>
    /// <param name="monsterType"></param>
    /// <param name="sameCamp"></param>
    /// <param name="bCamp"></param>
    /// <returns></returns>
    public static Color GetNameColor(bool local, EUnitType unitType, EMonsterType monsterType, bool sameCamp, short bCamp = 0)
    {
        if (local)
        {
            return CommonText.nameColors[CommonText.NameType.Player];
        }
        else
        {
            if (!PlayerManager.IsInFuben)
            {
                return CommonText.nameColors[CommonText.NameType.OtherPlayer];
            }
            else
            {
                switch (unitType)
                {
                    case EUnitType.EPet:
                        {
                            if (sameCamp)
                            {
                                return CommonText.nameColors[CommonText.NameType.TongZYPet];
                            }
                            else
                            {
                                return CommonText.nameColors[CommonText.NameType.DiDuiZYPet];
                            }
                        }
                    case EUnitType.EPlayer:
                        {
                            if (sameCamp)
                            {
                                return CommonText.nameColors[CommonText.NameType.TongZYPlayer];
                            }
                            else
                            {
                                return CommonText.nameColors[CommonText.NameType.DiDuiZYPlayer];
                            }
                        }
                    case EUnitType.EMonster:
                        switch (monsterType)
                        {
                            case EMonsterType.EBoss:
                            case EMonsterType.EWorldBoss:
                                return CommonText.nameColors[CommonText.NameType.BOSS];
                            case EMonsterType.EElite:
                                {
                                    // In wild scenes, elite monsters with camp 101 or 102 map to
                                    // camp 1 or 2 and are compared with the player's camp. A match
                                    // gives the NPC colour and a mismatch gives the enemy-player
                                    // colour. Any other camp value falls through to the normal
                                    // elite colour.
                                    if (SceneManager.sceneCore.eSceneType == ESceneType.EWild)
                                    {
                                        byte bKind = 0;
                                        if (bCamp == 101)
                                        {
                                            bKind = 1;
                                        }
                                        if (bCamp == 102)
                                        {
                                            bKind = 2;
                                        }
                                        if (bKind != 0 && bKind == PlayerManager.playerState.bCamp)
                                        {
                                            return CommonText.nameColors[CommonText.NameType.NPC];
                                        }
                                        else if (bKind != 0 && bKind != PlayerManager.playerState.bCamp)
                                        {
                                            return CommonText.nameColors[CommonText.NameType.DiDuiZYPlayer];
                                        }
                                    }
                                    return CommonText.nameColors[CommonText.NameType.JingYingGuaiWu];
                                }
                            case EMonsterType.ENormal:
                                return CommonText.nameColors[CommonText.NameType.PuTongGuaiWu];
                        }
                        break;
                    case EUnitType.ENpc:
                        return CommonText.nameColors[CommonText.NameType.NPC];
                }
            }
        }
        return CommonText.nameColors[CommonText.NameType.Player];
    }

    /// <summary>
    /// 计算战斗飘血的颜色
    /// </summary>
    /// <param name="local"></param>
    /// <param name="same_camp"></param>
    /// <param name="dodge"></param>
    /// <param name="hurt"></param>
    /// <param name="crit"></param>
    /// <returns></returns>
    public static int GetCombatPromptColor(bool local, bool same_camp, bool dodge, bool hurt, ref bool crit)
    {
        int color = 1;
        if (local)
        {
            color = 2;
        }
        else if (same_camp)
        {
            color = 1;
        }

        if (dodge)
        {
            color = 5;
            crit = true;
        }
        else if (!hurt)
        {
            color = 4;
        }
        else
        {
            if (crit)
            {
                color += 10;
            }
        }

        return color;
    }

    /// <summary>
    /// 得到角色身体上的某个挂载点
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject GetBodyBone(GameObject go, string name)
    {
        if (go == null)
            return null;
        Transform[] childrens = go.GetComponentsInChildren<Transform>();
        if (childrens == null)
            return null;

        foreach (Transform child in childrens)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }
        foreach (Transform child in childrens)
        {
            if (child.name.Contains(name))
            {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 得到子节点
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject GetChildrenGameObject(GameObject go, string name)
    {
        if (go == null)
            return null;
        if (name == string.Empty)
            return go;
        Transform[] childrens = go.GetComponentsInChildren<Transform>(true);
        if (childrens == null)
            return null;
        GameObject obj = null;
        foreach (Transform child in childrens)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            else if (child.name.Contains(name))
            {
                obj = child.gameObject;
            }
        }
        return obj;
    }

    /// <summary>
    /// 渲染器是否跟当前camera重叠
    /// </summary>
    /// <param name="renderer"></params>
    /// <param name="camera"></params>
    /// <returns></returns>
    public static bool IsVisibleFromCamera(Renderer renderer, Camera camera)
    {
        // Tests the renderer's world-space axis-aligned bounds against the frustum. The result is
        // conservative: a box that overlaps the frustum counts as visible even if the mesh inside
        // it would not show.
        var planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
    /// <summary>
    /// 判断position是否在摄象机的可视范围内
    /// </summary>
    /// <param name="position"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsVisibleFromCamera(Vector3 position, Camera camera)
    {
        Vector3 screenPos = camera.WorldToViewportPoint(position);
        // Viewport bounds are strict, so a point exactly on a screen edge counts as not visible. z
        // > 0 rejects points behind the camera, whose projected x and y can still land inside
        // 0..1.
        if (screenPos.z > 0 && screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// time is seconds, truncated to whole seconds. Type 1 is mm:ss and drops hours (3725 gives
    /// "02:05"). Type 2 is hh:mm:ss with hours taken modulo 24. Type 3 is dd:hh:mm:ss, so 90061
    /// gives "01:01:01:01". Any other type returns an empty string.
    /// </summary>
    public static string GetTimeFormat(float time, byte type = 1)
    {
        int day = (int)time / 86400;
        int hour = (int)time / 3600 % 24;
        int minute = (int)time / 60 % 60;
        int second = (int)time % 60;

        switch (type)
        {
            case 2:
                return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
            case 3:
                return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", day, hour, minute, second);
            case 1:
                return string.Format("{0:00}:{1:00}", minute, second);
            default:
                break;
        }
        return string.Empty;
    }

    public static bool GetWorldToScreenPoint(Vector3 pos, ref Rect targetRect)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        // A point behind the camera projects mirrored, so x and y are negated to point the edge
        // marker the right way.
        if (screenPos.z < 0)
        {
            screenPos.x = -screenPos.x;
            screenPos.y = -screenPos.y;
        }

        targetRect.x = screenPos.x;
        targetRect.y = screenPos.y;
        // For an on-screen point the rect keeps the raw screen-space y from WorldToScreenPoint and
        // the method returns false. Only the off-screen branch converts y to top-down GUI space,
        // inside SegmentsIntr.
        if (targetRect.x < 0 || targetRect.x > Screen.src_width || targetRect.y < 0 ||
            targetRect.y > Screen.src_height)
        {
            // A segment from the off-screen point toward the screen centre is clipped against the
            // bottom, left, top and right edges in that order. The first edge it crosses fixes the
            // marker position and returns true.
            Vector2 start = new Vector2(targetRect.x, targetRect.y);
            Vector2 end = new Vector2(Screen.src_width * 0.5f, Screen.height * 0.5f);

            Vector2 c = new Vector2(0, 0);
            Vector2 d = new Vector2(Screen.src_width, 0);
            if (SegmentsIntr(start, end, c, d, ref targetRect))
            {
                return true;
            }

            c = new Vector2(0, 0);
            d = new Vector2(0, Screen.src_height);
            if (SegmentsIntr(start, end, c, d, ref targetRect))
            {
                return true;
            }

            c = new Vector2(0, Screen.src_height);
            d = new Vector2(Screen.src_width, Screen.src_height);
            if (SegmentsIntr(start, end, c, d, ref targetRect))
            {
                return true;
            }

            c = new Vector2(Screen.src_width, 0);
            d = new Vector2(Screen.src_width, Screen.src_height);
            if (SegmentsIntr(start, end, c, d, ref targetRect))
            {
                return true;
            }
        }

        return false;
    }

    //线段 ab是否与线段 cd相交
    private static bool SegmentsIntr(Vector2 a, Vector2 b, Vector2 c, Vector2 d, ref Rect output)
    {
        // Twice the signed areas of triangles abc and abd. c and d lie on opposite sides of line
        // ab only when these have opposite signs, so the product must be negative. A zero, meaning
        // touching or collinear, counts as no intersection.
        float area_abc = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        float area_abd = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);

        if (area_abc * area_abd >= 0)
        {
            return false;
        }

        float area_cda = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);
        // Uses the identity area_cdb = area_cda + area_abc - area_abd, which saves a second cross
        // product.
        float area_cdb = area_cda + area_abc - area_abd;
        if (area_cda * area_cdb >= 0)
        {
            return false;
        }
        // Fraction of the way from a to b. Example: a=(0,-1), b=(0,1), c=(-1,0), d=(1,0) gives
        // area_abc=2, area_abd=-2 and area_cda=-2, so t = -2/(-4) = 0.5 and the point is (0,0).
        float t = area_cda / (area_abd - area_abc);

        float dx = t * (b.x - a.x);
        float dy = t * (b.y - a.y);

        output.x = a.x + dx;
        output.y = a.y + dy;
        // Converts to top-down GUI y, then clamps the rect, using its own width and height, so it
        // stays fully inside the screen bounds.
        output.y = Screen.src_height - output.y;
        if (output.x < 0)
        {
            output.x = 0;
        }
        if (output.y < 0)
        {
            output.y = 0;
        }
        if (output.x + output.width >= Screen.src_width)
        {
            output.x = Screen.src_width - output.width;
        }
        if (output.y + output.height >= Screen.src_height)
        {
            output.y = Screen.src_height - output.height;
        }
        return true;
    }

    /// <summary>
    /// 得到物体在地形和寻路的y高度
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="radius"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool GetTerrainPos(ref Vector3 pos, float radius, EUnitType type)
    {
        Vector3 from = new Vector3(pos.x, pos.y + fAbsoluteHeight, pos.z);
        RaycastHit hit;
        // Casts down from fAbsoluteHeight above pos, ignoring the dynamic layers. pos changes only
        // on a hit; with no collider and no NavMesh within 1000, it is left untouched and false is
        // returned.
        if (Physics.Raycast(from, Vector3.down, out hit, 1000, ~Layers.LAYER_MASK_DYNAMIC))
        {
            pos = hit.point;
            //修正躲高墙问题 必须是地表下的
            if (Physics.CapsuleCast(pos + Vector3.up * 5, pos + Vector3.up * 10, radius, -Vector3.up, out hit, 10, ~Layers.LAYER_MASK_DYNAMIC))
            {
                pos.y = hit.point.y;
            }
            return true;
        }

        NavMeshHit navHit;
        // NavMesh fallback: a tight 10-unit search first, so a nearby point is preferred, then a
        // wide 1000-unit search.
        if (NavMesh.SamplePosition(pos, out navHit, 10f, NavMesh.AllAreas))
        {
            pos = navHit.position;
            return true;
        }
        else if (NavMesh.SamplePosition(pos, out navHit, 1000f, NavMesh.AllAreas))
        {
            pos = navHit.position;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 得到物体在地形和寻路的y高度
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static bool GetTerrainPos(ref Vector3 pos)
    {
        Vector3 from = new Vector3(pos.x, pos.y + fAbsoluteHeight, pos.z);

        NavMeshHit navHit;
        RaycastHit hit;
        if (Physics.Raycast(from, Vector3.down, out hit, 1000, ~Layers.LAYER_MASK_DYNAMIC))
        {
            pos = hit.point;
            return true;
        }
        else if (NavMesh.SamplePosition(pos, out navHit, 10f, NavMesh.AllAreas))
        {
            pos = navHit.position;
            return true;
        }
        else if (NavMesh.SamplePosition(pos, out navHit, 1000f, NavMesh.AllAreas))
        {
            pos = navHit.position;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获取指定名称的长度
    /// </summary>
    public static Rect GetStringRect(string name, Camera cam, Vector3 position, GUIStyle style)
    {
        if (cam == null || name == null)
        {
            return new Rect(0, 0, 0, 0);
        }
        // Measures the text with the given style, then centres a rect of that size horizontally
        // over the projected position.
        var size = style.CalcSize(new GUIContent(name));
        return GetRect(size.x, size.y, cam, position);
    }

    /// <summary>
    /// 获取战斗UI的比例矩形屏幕
    /// </summary>
    public static Rect GetFightRect(Rect rect)
    {
        // Rects are authored against 1280x720. Points in the right or bottom half stay anchored to
        // the right or bottom screen edge; the rest are scaled from the top-left. Example with
        // scale 1.5 and a 1920-wide screen: x=1200 becomes 1920 - 1.5*80 = 1800, and x=400 becomes
        // 600. Until InitFightGUIScale runs, fightGUIScale is 0 and every rect collapses to zero
        // size.
        float rate_w = fightGUIScale;
        float rate_h = fightGUIScale;

        if (rect.x > 640)
        {
            rect.x = Screen.width - fightGUIScale * (1280 - rect.x);
        }
        else
        {
            rect.x *= rate_w;
        }

        if (rect.y > 360)
        {
            rect.y = Screen.height - fightGUIScale * (720 - rect.y);
        }
        else
        {
            rect.y *= rate_h;
        }
        rect.width *= rate_w;
        rect.height *= rate_h;
        return rect;
    }

    /// <summary>
    /// 获取矩形屏幕
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="cam"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Rect GetRect(float width, float height, Camera cam, Vector3 position)
    {
        if (cam == null)
        {
            return new Rect(0, 0, 0, 0);
        }
        Vector3 pos = cam.WorldToScreenPoint(position);
        // Flips to top-down GUI y and puts the rect's bottom edge on the point. With a 720-high
        // screen, a projected y of 100 and a height of 20, the rect's y is 600 and its bottom is
        // at 620.
        pos.y = Screen.height - pos.y - height;
        return new Rect(pos.x - width / 2, pos.y, width, height);
    }

    public static Texture2D Color2Gray(Texture2D tex)
    {
        if (tex == null)
        {
            return null;
        }

        // GetPixels needs the source texture to be readable. The grey value is an unweighted mean
        // of r, g and b, and alpha is kept as is.
        var colors = tex.GetPixels(0, 0, tex.width, tex.height);
        for (int i = 0; i < colors.Length; ++i)
        {
            float value = (colors[i].r + colors[i].g + colors[i].b) / 3.0f;
            colors[i].r = value;
            colors[i].g = value;
            colors[i].b = value;
        }
        // The result is a new texture created each call, and the source is left unchanged.
        Texture2D texGray = new Texture2D(tex.width, tex.height);
        texGray.SetPixels(colors);
        texGray.Apply();
        colors = null;
        return texGray;
    }

    /// <summary>
    /// Ratio of the current screen to a design size of w by h. SetImageScaleToImage reads it for
    /// rect width and height.
    /// </summary>
    public static void InitScreenScale(float w, float h)
    {
        
        scaleX = Screen.width / w;
        scaleY = Screen.height / h;
    }
    public static void InitImageScale()
    {
       
        // Position ratios against a fixed 1280x720 design, used by SetImageScaleToImage for rect x
        // and y.
        imageScaleX = Screen.width / 1280f;
        imageScaleY = Screen.height / 720f;
    }

    /// <summary>
    /// 初始化战斗GUI矩形比例
    /// </summary>
    public static void InitFightGUIScale(float w, float h)
    {
        // Uniform scale that fits a w by h design inside the screen. rateH is the height the
        // design would take if scaled to full screen width. If that fits, the width ratio is used;
        // otherwise the height ratio. For 1280x720 on 1920x1200, rateH is 1080, below 1200, so the
        // scale is 1.5. On 2400x1080, rateH is 1350, so the scale is 1080/720 = 1.5.
        float rateH = h *Screen.width / w;
        if (rateH < Screen.height)
        {
            fightGUIScale = rateH / h;
        }
        else
        {
            fightGUIScale = (w * Screen.height / h) / w;
        }
    }

    public static Rect SetImageScaleToImage(Rect rect)
    {
        // Position and size use different ratios, so both InitImageScale and InitScreenScale must
        // have run first.
        return new Rect(rect.x * imageScaleX, rect.y * imageScaleY, rect.width * scaleX, rect.height * scaleY);
    }

    public static float scaleX;
    public static float scaleY;
    public static float imageScaleX;
    public static float imageScaleY;
    public static Color currAmbientLight;
    public static float fightGUIScale;
    /// <summary>
    /// 颜色转HTML颜色代码
    /// </summary>
    /// <param name="clr"></param>
    /// <returns></returns>
    public static string ColorToHex(Color clr)
    {
        // Packs the colour as RRGGBBAA with alpha fixed at FF. "x8" pads with zeros, so the
        // result always has 8 hex digits, and components outside 0..1 wrap in
        // the byte cast.
        uint color_uint = ((uint)((byte)(clr.r * 0xFF)) << 24)
            | ((uint)((byte)(clr.g * 0xFF)) << 16)
            | ((uint)((byte)(clr.b * 0xFF)) << 8)
            | (uint)0xFF;
        // Example: Color(1, 0.5, 0) packs r=255, g=127 (127.5 truncated by the byte cast) and b=0,
        // giving "#ff7f00ff".
        return '#' + color_uint.ToString("x8");
    }

    /// <summary>
    /// Entries with fewer than three comma-separated parts are skipped. A non-numeric part throws
    /// out of the method, unlike Str2Vector3. An empty string yields an empty array, not null.
    /// </summary>
    public static Vector3[] ProcessPosList(string strPos)
    {
        if (strPos == null)
            return null;

        string[] strArrPos = strPos.Split('|');
        List<Vector3> posList = new List<Vector3>();
        for (int i = 0; i < strArrPos.Length; ++i)
        {
            string[] strXZ = strArrPos[i].Split(',');
            if (strXZ.Length > 2)//服务器数据是 x|y|z
                posList.Add(new Vector3(float.Parse(strXZ[0], CultureInfo.InvariantCulture), float.Parse(strXZ[1], CultureInfo.InvariantCulture), float.Parse(strXZ[2], CultureInfo.InvariantCulture)));
        }

        return posList.ToArray();
    }

    public static Vector3 ProcessPos(string strPos)
    {
        Vector3 pos = new Vector3(0, 0, 0);
        if (strPos != null)
        {
            string[] strXZ = strPos.Split(',');
            // Fewer than three parts or any bad number lands in the catch. Because pos is assigned
            // only after all three parses succeed, any failure returns the zero vector, never a
            // partly filled one.
            try
            {
                pos = new Vector3(float.Parse(strXZ[0], CultureInfo.InvariantCulture), float.Parse(strXZ[1], CultureInfo.InvariantCulture), float.Parse(strXZ[2], CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {

            }
        }
        return pos;
    }

    /// <summary>
    /// 根据传入的字符串返回颜色数组
    /// </summary>
    /// <param name="strColors"></param>
    /// <returns></returns>
    public static Color[] ProcessColor(string strColors)
    {
        if (strColors == null)
            return null;

        string[] strArrColor = strColors.Split('|');
        Color[] colorList = new Color[strArrColor.Length];
        int index = 0;
        for (int i = 0; i < strArrColor.Length; ++i)
        {
            string[] rgba = strArrColor[i].Split(',');
            if (rgba.Length > 3)
            {
                colorList[index] =
                    new Color(float.Parse(rgba[0], CultureInfo.InvariantCulture), float.Parse(rgba[1], CultureInfo.InvariantCulture), float.Parse(rgba[2], CultureInfo.InvariantCulture),
                              float.Parse(rgba[3], CultureInfo.InvariantCulture));
                index++;
            }
        }
        if (index > 0)
        {
            // The working array was sized for every entry, so the valid colours are copied into an
            // array of exact length.
            Color[] colors = new Color[index];
            for (int i = 0; i < index; ++i)
            {
                colors[i] = colorList[i];
            }
            return colors;
        }

        return null;
    }

    public static Vector3 GetRandomPos(Vector3 origion, float raidus = 5)
    {
        // Direction is uniform around the Y axis and distance is uniform in [0, raidus], so points
        // cluster toward the centre rather than spreading evenly over the disc. The y coordinate
        // of origion is kept.
        float angle = UnityEngine.Random.value * 360;
        float length = UnityEngine.Random.value * raidus;
        Quaternion roate = Quaternion.Euler(0, -angle, 0);
        return origion + (roate * ((Vector3.forward) * length));
    }

    /// <summary>
    /// 皮肤初始色更改
    /// </summary>
    /// <param name="target"></param>
    /// <param name="color"></param>
    public static void ChangeSkinColor(GameObject target, Color color)
    {
        if (target == null)
            return;
        SkinnedMeshRenderer[] smrs = target.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smrs != null)
        {
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                if (smr != null && smr.material != null)
                {
                    // Renderer.material creates a per-renderer instance, so the tint applies only
                    // to this target. Only shaders exposing "_MainColor" show the change.
                    smr.material.SetColor("_MainColor", color);
                }
            }
        }
    }

    /// <summary>
    /// 更换换装部位
    /// </summary>
    /// <param name="target"></param>
    /// <param name="tex"></param>
    public static void ChangeSkinTexture(GameObject target, Texture2D tex)
    {
        if (target == null || tex == null)
            return;
        SkinnedMeshRenderer[] smrs = target.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smrs != null)
        {
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                // Renderers whose material name contains "wuqi" keep their own texture; every
                // other skinned renderer gets tex.
                if (smr.material.name.Contains("wuqi"))
                    continue;
                smr.material.mainTexture = tex;
            }
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="gb"></param>
    /// <param name="clipName"></param>
    public static void PlayAniamtion(GameObject gb, string clipName)
    {
        Animation ani = gb.GetComponent<Animation>();
        if (ani != null)
        {
            // Plays the first state, in the component's own order, whose name contains clipName,
            // and forces it to loop. If nothing matches, the current animation is left alone.
            foreach (AnimationState state in ani)
            {
                string stateName = state.name;
                if (stateName.Contains(clipName))
                {
                    state.wrapMode = WrapMode.Loop;
                    ani.Play(stateName);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Unlike ChangeCharacterSkinShader, every material is swapped, whatever its current shader.
    /// Shadow casting also follows Config.isCastShadow.
    /// </summary>
    public static void ChangeActorSkinShader(GameObject ob)
    {
        if (ob == null)
            return;

        Renderer[] smrs = ob.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int num = 0; num < smrs.Length; num++)
        {
            Renderer smr = smrs[num];
            for (int index = 0; index < smr.materials.Length; index++)
            {
                Material material = smr.materials[index];
                if (material.shader.name.ToLower().Contains("transparent"))
                {
                    material.shader = Shader.Find("TalraLia/Transparent/RimLight");
                }
                else
                {
                    material.shader = Shader.Find("TalraLia/RimLight");
                }
            }
            smr.receiveShadows = false;
            smr.castShadows = Config.isCastShadow;
        }
    }
    public static float CalcCritRate(int crit, ComponentEngine.CombatPartComponent target)
    {
        // crit is in thousandths, so 250 gives a rate of 0.25.
        return crit * 0.001f;
    }

    public static int CalcFinaDamage(int damage_point, ComponentEngine.CombatPartComponent attacker, float damage_ori, int defense)
    {
       // Defense is in thousandths and is subtracted from the damage multiplier. 1000 points with
       // multiplier 1.2 and defense 300 give 1000 * 0.9 = 900. The result is truncated toward zero
       // and never below 1, even when defense exceeds the multiplier.
       return Math.Max(1, (int)(damage_point * (damage_ori - defense * 0.001f)));
    }

    /// <summary>
    /// 计算属性回复
    /// </summary>
    /// <param name="max"></param>
    /// <param name="recovery"></param>
    /// <returns></returns>
    public static int CalcRecovery(int max, int recovery)
    {
        // recovery is per thousand of max: max 5000 with recovery 20 restores 100, truncated
        // toward zero.
        return (int)(max * recovery * 0.001f);
    }
}
