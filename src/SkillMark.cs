/*
 * Drives a skill button's overlay with three materials: a circular mask whose _Progress goes from
 * 0 to 1 over a cooldown, a highlight sweep played once when the skill becomes usable, and an
 * optional second mask for a second-attack timer. Update must run every frame to advance these
 * timers by Time.deltaTime, and Draw renders whichever material is current. consumeCold marks an
 * energy shortage that holds the mask empty apart from any timed cooldown.
 */
using UnityEngine;

public class SkillMark
{
    public void SetMarkColor(Color color)
    {
        if (coldMaterial != null)
            coldMaterial.SetColor("_Color", color);
    }

    public void SetMode(float mode = 0)
    {
        if (coldMaterial != null)
            coldMaterial.SetFloat("_Mode", mode);
    }

    /// <summary>
    /// A positive duration starts a cooldown at progress 0; a duration of zero or less leaves the
    /// mask full with no cooldown and no highlight.
    /// </summary>
    public SkillMark(float duration)
    {
        //旋转
        coldMaterial = new Material(Shader.Find("TalraLia/UI Effect/CircleMask"));
        coldMaterial.SetFloat("_Progress", 1f);

        //高亮
        highLightMaterial = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
        highLightMaterial.SetFloat("_LightWidth", 0.3f);
        highLightMaterial.SetFloat("_LightPower", 2.5f);
        highLightMaterial.SetFloat("_LightAngel", 0.2f);
        SetColdTime(duration, 0);
    }

    /// <summary>
    /// The highlight material replaces the cooldown mask only while the sweep is playing.
    /// </summary>
    public Material MarkMaterial
    {
        get
        {
            if (isHighLight)
                return highLightMaterial;
            return coldMaterial;
        }
    }

    /// <summary>
    /// A 2 s cooldown at 60 fps adds about 0.0167 s per frame, so the mask fills after about 120
    /// frames. At the end, an energy shortage resets the mask to 0; otherwise the sweep starts. The
    /// second-attack timer advances only while no cooldown runs.
    /// </summary>
    public void Update()
    {
        if (isColdDown)
        {
            fColdDownProgress += Time.deltaTime;
            fProgress = fColdDownProgress / fColdDuration;
            coldMaterial.SetFloat("_Progress", fProgress);
            if (fProgress >= 1)
            {
                fColdDownProgress = -1;
                isColdDown = false;

                if (consumeCold)
                {
                    coldMaterial.SetFloat("_Progress", 0);
                }
                else
                {
                    isHighLight = true;
                    fHighLightProgress = 0;
                }
            }
        }
        else
        {
            if (isHighLight)
            {
                // At 5 units per second the sweep takes about 0.2 s to go from 0 to 1.
                fHighLightProgress += Time.deltaTime * 5;
                highLightMaterial.SetFloat("_LightPos", fHighLightProgress);
                if (fHighLightProgress >= 1)
                {
                    isHighLight = false;
                }
            }

            if (showSecondAttackTime)
            {
                fSecAttackProgress += Time.deltaTime;
                fProgress = fSecAttackProgress / fSecAttackDuration;
                secAttackMaterial.SetFloat("_Progress", fProgress);
                if (fProgress >= 1)
                {
                    showSecondAttackTime = false;
                }
            }
        }
    }

    //能量不足
    public bool ColdDown
    {
        // True while either an energy shortage or a timed cooldown blocks the skill.
        get
        {
            return consumeCold || isColdDown;
        }
    }

    /// <summary>
    /// A call with the value already set returns at once, so the highlight plays only on a real
    /// change. While no cooldown runs, entering a shortage empties the mask and hides the
    /// second-attack mask, and leaving it refills the mask and plays the highlight.
    /// </summary>
    public void ConsumeCold(bool ok)
    {
        if (consumeCold == ok)
            return;
        consumeCold = ok;
        if (consumeCold)
        {
            if (!isColdDown)
            {
                coldMaterial.SetFloat("_Progress", 0);
                if (showSecondAttackTime)
                {
                    showSecondAttackTime = false;
                }
            }
        }
        else
        {
            if (!isColdDown)
            {
                coldMaterial.SetFloat("_Progress", 1);
                isHighLight = true;
                fHighLightProgress = 0;
            }
        }
    }

    /// <summary>
    /// A positive duration restarts the second-attack mask from 0 and creates its material in mode
    /// 1 the first time; zero or less hides it.
    /// </summary>
    public void SetSecAttackTime(float duration)
    {
        fSecAttackDuration = duration;
        if (fSecAttackDuration > 0)
        {
            showSecondAttackTime = true;
            fSecAttackProgress = 0;

            if(secAttackMaterial == null)
            {
                secAttackMaterial = new Material(Shader.Find("TalraLia/UI Effect/CircleMask"));
                secAttackMaterial.SetFloat("_Progress", 1f);
                secAttackMaterial.SetFloat("_Mode", 1);
            }
        }
        else
        {
            showSecondAttackTime = false;
        }
    }

    /// <summary>
    /// progress is the number of seconds already elapsed: a duration of 10 with progress 4 starts
    /// the mask at 0.4, and it fills 6 seconds later. A duration of zero or less ends a running
    /// cooldown at once, plays the highlight only if a cooldown was running, and leaves the mask
    /// full.
    /// </summary>
    public void SetColdTime(float duration, float progress = 0)
    {
        fColdDuration = duration;
        if (fColdDuration > 0)
        {
            isColdDown = true;
            fColdDownProgress = progress;
            coldMaterial.SetFloat("_Progress", fColdDownProgress / fColdDuration);

            if (showSecondAttackTime)
            {
                showSecondAttackTime = false;
            }
        }
        else
        {
            if(isColdDown)
            {
                isColdDown = false;
                isHighLight = true;
                fHighLightProgress = 0;
            }

            fColdDownProgress = -1;
            coldMaterial.SetFloat("_Progress", 1);
        }
    }

    /// <summary>
    /// The cooldown label wins over the energy label, and the second-attack mask is drawn only when
    /// it is active and a texture is given.
    /// </summary>
    public void Draw(Rect rect, Texture2D tex, Texture2D sec_attack_tex = null)
    {
        Graphics.DrawTexture(rect, tex, MarkMaterial);

        if (showSecondAttackTime && sec_attack_tex)
        {
            Graphics.DrawTexture(rect, sec_attack_tex, secAttackMaterial);
        }

        if (isColdDown)
            MyGUI.Label(rect, S._("技能冷却中"), CommonText.str16middleStyles[7], 1f);
        else if (consumeCold)
            MyGUI.Label(rect, S._("能量不足"), CommonText.str16middleStyles[7], 1f);
    }

    /// <summary>
    /// Sets the mask directly without touching the timers, so while a cooldown runs the next Update
    /// overwrites it.
    /// </summary>
    public void SetProgress(float progress)
    {
        coldMaterial.SetFloat("_Progress", progress);
    }

    public float fColdDuration;
    public float fColdDownProgress;
    float fHighLightProgress = 0;
    bool isColdDown = false;

    private bool showSecondAttackTime = false; //该item是否显示绿扇
    private float fSecAttackDuration;  //绿扇读条时间
    private float fSecAttackProgress;  //绿扇进度
    bool isHighLight = false;

    Material coldMaterial;
    Material secAttackMaterial;
    Material highLightMaterial;
    private bool consumeCold;

    private float fProgress = 0;
}
