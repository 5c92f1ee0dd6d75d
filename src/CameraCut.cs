using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hard cuts: the step's duration is split evenly across positions, and each slice shows one fixed
/// pose.
/// </summary>
public class CameraCut : CameraAnimationBase {
	public List<Vector3> posList = new List<Vector3>(); //切换镜头时走的坐标
	public List<Quaternion> lookList = new List<Quaternion>(); //摄像机随时间变化的四元数
	
	public float	cutTime = 2.0f; //切换镜头时间
	// Use this for initialization
	void Start () {
		if(bIsStartFade)
		{
			stColor = new Texture2D(1,1,TextureFormat.ARGB32,false);
			stColor.SetPixel(0,0,clrStart);
			stColor.Apply();
		}
		if(bIsEndFade)
		{
			etColor = new Texture2D(1,1,TextureFormat.ARGB32,false);
			etColor.SetPixel(0,0,clrEnd);
			etColor.Apply();
		}
		// For 3 positions with cutTime 2, duration is 6 seconds.
		duration = cutTime * posList.Count;
		mainCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		if(isPlaying){
			UpdateCamera(mainCamera,Percent);
		}
	}
	
	void OnGUI(){
		if(isPlaying || isEnded)
		{
			UpdateFade();
		}
	}
	
	void UpdateFade() {
		// Alpha is 1 at each cut boundary and 0 at the middle of a slice. The end texture is drawn
		// after the step ends when end fade is on; otherwise the start texture when start fade is on.
		float alpha = 1.0f-Mathf.Abs(Mathf.Sin(Percent*Mathf.PI*posList.Count));
		bool useEnd = isEnded && bIsEndFade;
		if(bIsStartFade || useEnd){
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),useEnd ? etColor : stColor);
			GUI.color = Color.white;	
		}
	}
	
	public void UpdateCamera(Camera cam, float per){
		// Clamped so per equal to 1 still maps to the last index.
		int index = Mathf.Min((int)(per/(1.0f/posList.Count)), posList.Count-1);
		cam.transform.position = posList[index];
		cam.transform.rotation = lookList[index];
	}
	
	public override void DrawGizmo()
	{
	}
}
