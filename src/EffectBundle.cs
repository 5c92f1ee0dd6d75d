/*
 * Groups a visual, a sound and a shock effect with a probability value for the sound.
 */
using UnityEngine;
using ComponentEngine;

public class EffectBundle
{
    public VisualEffect visual;
    public SoundEffect sound;
    public ShockEffect shock;

    public float fSoundProbability = 1.1f;
}
