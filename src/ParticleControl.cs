/*
 * Delays a legacy particle emitter by startTime, then fires one burst or emits continuously until
 * duration runs out. With isControlSize, animator growth is zeroed and LateUpdate resizes
 * particles by age.
 */
using UnityEngine;
using System.Collections;

public class ParticleControl : MonoBehaviour {

	public bool		isOneShot;
	public bool		isControlSize;
	public float	startTime;
	public float	firstSizeGrow;
	public float	firstGrowTime;

	public float	secondSizeGrow;
	public float	secondGrowTime;

	public float	duration = -1;

	private ParticleAnimator particleAnimator;

	void Awake()
	{
		particleAnimator = GetComponent<ParticleAnimator>();
		particleEmitter.emit = false;
		StartCoroutine( Emitter() );
	}

	// Update is called once per frame
	void Update () 
	{
		if(!particleEmitter.emit)
			return;

		// -1 means no limit; the countdown runs only while emitting continuously.
		if(duration == -1)
			return;

		duration -= Time.deltaTime;

		if(duration <= 0)
		{
			particleEmitter.emit = false;
		}
	}

	void LateUpdate()
	{
		if(!isControlSize)
			return;

		Particle[] pList = particleEmitter.particles;

		for(int i = 0; i < pList.Length; i++)
		{
			// Energy counts down from startEnergy, so this branch covers a particle's first
			// firstGrowTime seconds; it grows then, and shrinks afterwards.
			if(pList[i].energy > pList[i].startEnergy - firstGrowTime)
			{
				float fInc = Time.deltaTime * (firstSizeGrow / firstGrowTime);
				
				fInc = pList[i].size > firstSizeGrow ? -fInc : fInc;
				pList[i].size += Time.deltaTime * (firstSizeGrow / firstGrowTime); 
			}
			else
			{
				float fInc = Time.deltaTime * (secondSizeGrow / secondGrowTime);
				
				fInc = pList[i].size > secondSizeGrow ? -fInc : fInc;
				pList[i].size -= Time.deltaTime * (secondSizeGrow / secondGrowTime); 
			}
		}

		// Edits apply only once the array is written back.
		particleEmitter.particles = pList;
	}

	IEnumerator Emitter()
	{
		yield return new WaitForSeconds( startTime );

		if(isOneShot)
		{
			particleEmitter.Emit();
		}
		else
		{
			particleEmitter.emit = true;
		}

		if(isControlSize)
		{
			// Stops the animator's own growth from adding to the manual resizing.
			particleAnimator.sizeGrow = 0;
		}
	}
}
