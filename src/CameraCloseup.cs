/*
 * Plays a close-up that orbits the main camera around this object's position: while playing,
 * Update passes Percent to UpdateCamera, which interpolates distance, orbit angle and look-at
 * offset between start and end values. OnGUI draws full-screen fade overlays from one-pixel
 * textures that Start builds from clrStart and clrEnd. DrawGizmo previews the orbit path and
 * look-at line when not playing.
 */
using UnityEngine;

public class CameraCloseup : CameraAnimationBase {
	public float cameraDisS = 2.0f;	//相机距离，start
	public float cameraDisE = 2.0f; //相机距离，end
	public Vector3 lookAtS = Vector3.zero; //相机注视点，相对目标，start
	public Vector3 lookAtE = Vector3.zero; //相机注视点，相对目标，end
	public Vector3 cameraAngleS = new Vector3(0.0f,0.0f,0.0f); //相机角度，start
	public Vector3 cameraAngleE = new Vector3(0.0f,0.0f,0.0f); //相机角度，end
	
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
		mainCamera = Camera.main;
	}
	
	void OnGUI(){
		if(isPlaying || isEnded)
		{
			UpdateFade();
		}
	}
	
	void UpdateFade() {
		if(bIsStartFade){
			// Alpha falls from 1 to 0 as playTime - startTime goes from 0 to 1.
			float alpha = 1.0f - (playTime - startTime) / 1.0f;
			if(alpha>0)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),stColor);
				GUI.color = Color.white;	
			}
		}
	
		if(bIsEndFade){
			// Alpha rises from 0 to 1 over the last unit before duration; once isEnded is set the
			// overlay is drawn whatever the alpha.
			float alpha = 1.0f - ((duration - (playTime - startTime)) / 1.0f);
			if(alpha>0 || isEnded)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),etColor);
				GUI.color = Color.white;	
			}
		}
	}
	// Update is called once per frame
	void Update () {
		if(isPlaying){
			UpdateCamera(mainCamera,this.transform.position, Percent);
		}
	}
	
	public void UpdateCamera(Camera cam, Vector3 lookAt, float per){
		//限制最小镜头距离
		if(cameraDisS <= 0)
			cameraDisS = 0.001f;
		if(cameraDisE <= 0)
			cameraDisE = 0.001f;
		// Example: distances 2 and 4 at per 0.5 give 3. Rotation is set while the position is
		// still relative to the target; lookAt is added afterwards.
		Vector3 pos = Vector3.forward*(cameraDisS + (cameraDisE - cameraDisS)*per);
		cam.transform.position = Quaternion.Euler (cameraAngleS+(cameraAngleE-cameraAngleS)*per+ this.transform.rotation.eulerAngles)*pos;
		cam.transform.rotation = Quaternion.LookRotation((lookAtE-lookAtS)*per+lookAtS-cam.transform.position);
		cam.transform.position += lookAt;
	}
	
	public override void DrawGizmo()
	{
		if(!isPlaying){
			UpdateCamera(Camera.main,this.transform.position, currEditTime);
			for(int i = 0; i < 20; i++)
			{
				float fStarTime = (float)i/20.0f;
				float fEndTime = (float)((i+1)/20.0f);
				Vector3 pos = Vector3.forward*(cameraDisS + (cameraDisE - cameraDisS)*(fStarTime));
				Vector3 eStart = Quaternion.Euler (cameraAngleS+(cameraAngleE-cameraAngleS)*(fStarTime)) * pos+ this.transform.position;
				Vector3 pos1 = Vector3.forward*(cameraDisS + (cameraDisE - cameraDisS)*(fEndTime));
				Vector3 eEnd = Quaternion.Euler (cameraAngleS+(cameraAngleE-cameraAngleS)*(fEndTime)) * pos1+ this.transform.position;
				Gizmos.color = Color.white;
				Gizmos.DrawLine(eStart,eEnd);
			}
			
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(this.transform.position + lookAtS,this.transform.position + lookAtE);
			Vector3 temp = this.transform.position + (lookAtS + (lookAtE-lookAtS)*currEditTime);
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(Camera.main.transform.position,temp);
		}
	}
}
