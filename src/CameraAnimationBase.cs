/*
 * Base for timed camera animations with a start delay, a duration and an end delay. Play sets
 * isPlaying; reading Percent adds the frame time to playTime unless
 * CameraAnimationManager.IsPauseAnimation is set, and maps it after fStartDelay to progress from 0
 * to 1 over duration. It fires the start delegate once and, after fEndDelay past the end, fires
 * the end delegate and marks the animation done. Subclasses supply DrawGizmo, drawn when the
 * object is selected.
 */
using UnityEngine;


public abstract class CameraAnimationBase : MonoBehaviour {

	public CameraAnimationType TYPE= CameraAnimationType.CAT_BASE;
	public float duration;
	public float startTime;
    
	
	protected float playTime;
	protected bool isPlaying;
	protected bool isEnded = false;

	protected Camera mainCamera;

	//为场景编辑器定义
	#region for editor needed
	//use it to show progress
	public float currEditTime = 0.0f;
	public Color clrStart = Color.black;
	public Color clrEnd = Color.black;
	public float fStartDelay = 0.0f;
	public float fEndDelay = 0.0f;

	public bool bIsStartFade = false;
	public bool bIsEndFade = false;

	protected Texture2D stColor;
	protected Texture2D etColor;
	#endregion for editor needed



	public OnCameraStepEnd cameraStepEnd;
	public OnCameraStepStart cameraStepStart;

	private bool isStart = false;

	public CameraAnimationBase()
	{
		this.duration = 1.0f;
		this.startTime = 0f;
		this.playTime = 0f;
		this.isPlaying = false;
	}

	public CameraAnimationBase(CameraAnimationBase ca)
	{
		if(ca != null)
		{
		this.duration = ca.duration;
		this.startTime = ca.startTime;
		this.playTime = 0f;
		this.isPlaying = false;
		}
		else
		{
		this.duration = 1.0f;
		this.startTime = 0f;
		this.playTime = 0f;
		this.isPlaying = false;
		}
	}

	void Start () {
	    mainCamera = Camera.main;
	}

	//加载特定的播放参数
	public virtual void Play()
	{
		isPlaying = true;
	}

	public virtual void Stop()
	{
		isPlaying = false;
		isEnded = true;
	}

	public bool IsDone{
		get
		{
			return !isPlaying;
		}
	}

	/// <summary>
	/// Each read adds deltaTime, so it should be read once per frame. Example: duration 2,
	/// fStartDelay 1, fEndDelay 0.5: playTime 2 returns 0.5, and at 3.5 the end delegate fires and
	/// IsDone turns true.
	/// </summary>
	public float Percent{

		get{
			//pause
			if(!CameraAnimationManager.IsPauseAnimation)
			{
				playTime += Time.deltaTime;
			}
	
			float percent = (playTime - fStartDelay) / duration;
			if (percent < 0)
			{
				return 0;
			}
	
			if(!isStart)
			{
				DoStepStartDelegate();
				isStart = true;
			}
			
	
			if(percent > 1)
			{
				percent = 1;
				if(playTime - fStartDelay - fEndDelay - duration >= 0)
				{
					DoStepEndDelegate();
					isPlaying = false;
                    this.isEnded = true;
				}
			}
			return percent;
		}
	}

	/// <summary>
	/// Each delegate is cleared after it runs, so it fires at most once until assigned again.
	/// </summary>
	void DoStepEndDelegate()
	{
		if (cameraStepEnd != null)
		{
			cameraStepEnd();
			cameraStepEnd = null;
		}
	}

	void DoStepStartDelegate()
	{
		if (cameraStepStart != null)
		{
			cameraStepStart();
			cameraStepStart = null;
		}
	}
	
	public abstract void DrawGizmo();
	
	void OnDrawGizmosSelected()
	{
	    DrawGizmo();
	} 
}
