/*
 * Shows one GameObject through its own camera, apart from the scene. Each instance gets a slot 200
 * units apart along x, moves the model there, and puts its whole hierarchy on layer 31, the only
 * layer its camera draws. The main camera loses layer 31 in the constructor and gets it back when
 * Free finds no instances left. Update turns the model while the left button is dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
/// <summary>
/// 显示模型类
/// </summary>
public class ModelView
{
	private GameObject cameraObject = new GameObject("ModelViewCamera");
	private Vector3 modelPosition = Vector3.zero;		// 模型初始位置[保存初始位置，方便移除时恢复]
	private Quaternion modelRotation = Quaternion.identity;	// 模型初始角度[保存初始角度，方便移除时恢复]
	private Vector3 lastMousePos = Vector3.zero;
	private int currInstaceID;
	
	private ViewMode viewMode;
	private RenderTexture renderTarget;
	
	private Camera viewCamera;		// 摄像机对象
	private GameObject modelObject;	// 模型对象
	private List<GameObject> renderers;	// 渲染物体
	private List<int> layers;			// 渲染物体的层
	
	private Rect viewRect;
	private bool bMouseDown;

	private static int InstanceCount = 0;
	private static int NextInstanceID = 0;
	
	private float modelDistance = 5.5f;
	private float modelHeight = 0.5f;
	private int rt_width = 512;
	private int rt_height = 512;
	private float fRotY = 0;
	private float fDefaultRotY = 0f;
	/// <summary>
	/// 构造函数
	/// </summary>
	public ModelView( Rect screenRect,GameObject gameObject, float model_y = 0.5f, float modelDistance = 5.5f, ViewMode viewMode = ViewMode.ViewPortMode, float modelHeight = 0.7f, int rt_width = 512, int rt_height = 512, float rotY = 0 )
	{
		currInstaceID = NextInstanceID++;
		InstanceCount++;
		
		this.viewMode = viewMode;
		// Falls back to viewport mode when default-format render textures are unsupported;
		// SetScreenRect, called next, uses the resolved mode.
		if ( this.viewMode == ViewMode.RenderBufferMode ) 
		{
			if ( !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.Default ) )
			{
				this.viewMode = ViewMode.ViewPortMode;
			}
		}
		
		this.modelHeight = model_y;
		this.modelDistance = modelDistance;
		this.rt_width = rt_width;
		this.rt_height= rt_height;
		this.fDefaultRotY = rotY;
		SetScreenRect( screenRect );
		LoadBackGround();
		// The constructor passes the model_y and modelDistance stored just above.
		SetModel( gameObject, model_y, modelDistance, 0);
		
		if(Control.sceneManager.mainCamera != null)
		{
			// ANDing with int.MaxValue clears bit 31, so the main camera stops drawing layer 31.
			Control.sceneManager.mainCamera.cullingMask &= int.MaxValue;
		}
	}
	
	public RenderTexture RenderTarget
	{
		get { return renderTarget; }
	}
	
	public void Update ()
	{
		// In render-texture mode the main camera is switched back on whenever it is found
		// disabled.
		if (viewMode == ViewMode.RenderBufferMode && Control.sceneManager.mainCamera && !Control.sceneManager.mainCamera.enabled) {
			Control.sceneManager.mainCamera.enabled = true;
		}
		
		if( !modelObject )
			return;
		
		if( Input.GetMouseButtonDown( 0 ) )
		{
			// viewRect uses a top-left origin, so the mouse y is flipped. A drag starts only on a
			// press inside the rect, but a release anywhere ends it.
			if ( viewRect.Contains ( new Vector2 ( Input.mousePosition.x, Screen.height - Input.mousePosition.y ) ) ) {
				lastMousePos = Input.mousePosition;
				bMouseDown = true;
			}
		}
		if( Input.GetMouseButtonUp( 0 ) )
		{
			bMouseDown = false;
		}
		if( bMouseDown )
		{
			// Dragging right lowers the angle one degree per pixel: moving from x 300 to x 310
			// subtracts 10. The rotation is set absolutely, replacing the model's own.
			fRotY += ( lastMousePos.x - Input.mousePosition.x );
            modelObject.transform.rotation = Quaternion.Euler(0,fRotY,0);
			lastMousePos = Input.mousePosition;
		}
	}
	/// <summary>
	/// 设置显示区域
	/// </summary>
	public void SetScreenRect( Rect screenRect )
	{
		// 如果摄像机不存在
		if( !viewCamera ) // 摄像机
			viewCamera = cameraObject.AddComponent<Camera>();
 
		// The camera faces -z from (id*200, 2, 2) and SetModel places the model at (x + id*200,
		// height, -distance). With id 1 and distance 5.5, the model stands 7.5 units in front of
		// the camera at x 200.
		cameraObject.transform.position = new Vector3( currInstaceID * 200, 2.0f, 2.0f );
		cameraObject.transform.rotation = Quaternion.Euler(0, 180f, 0);
		
		viewCamera.clearFlags = CameraClearFlags.SolidColor;
		viewCamera.backgroundColor = Color.clear;
		viewCamera.renderingPath = RenderingPath.UsePlayerSettings;
		// int.MinValue has only bit 31 set, so this camera sees nothing but layer 31.
		viewCamera.cullingMask = int.MinValue;
		
		if (viewMode == ViewMode.RenderBufferMode) {
			renderTarget = new RenderTexture(rt_width, rt_height, 16, RenderTextureFormat.Default);
			renderTarget.Create();
			viewCamera.hdr = false;
			viewCamera.aspect = screenRect.width/screenRect.height;
			viewCamera.targetTexture = renderTarget;
		} else {
			// pixelRect has a bottom-left origin; for example, Screen.height 720, y 100 and height
			// 200 give a bottom edge at 420.
			viewCamera.pixelRect = new Rect(screenRect.x, Screen.height - screenRect.y - screenRect.height, screenRect.width, screenRect.height); // 显示的区域
		}
		
		viewRect = screenRect;
	}
	/// <summary>
	/// 加载背景图片
	/// </summary>
	public void LoadBackGround()
	{
	}
	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{
		if ( viewCamera )
			viewCamera.enabled = true;
	}
	/// <summary>
	/// 隐藏
	/// </summary>
	public void Hide()
	{
		if ( viewCamera )
			viewCamera.enabled = false;
	}
	/// <summary>
	/// 设置显示对象
	/// </summary>
	public void SetModel ( GameObject gameObject ,float y=0.5f ,float z=5.5f, float x=0)
	{
		// 如果模型为空，则返回
		if( !gameObject )
			return;

		// Only the previous model's layers are restored here; the saved position and rotation are
		// overwritten by the new model's.
		if ( modelObject ) {
			ResetGameObjectLayer();
		}
		
		renderers = new List<GameObject>();
		layers = new List<int>();
		
		modelHeight = y;
		modelDistance = z;
		
		modelPosition = gameObject.transform.position;
		modelRotation = gameObject.transform.rotation;
		modelObject = gameObject;
		NavMeshAgent agent =modelObject.GetComponent<NavMeshAgent>();
		if(agent){
			GameObject.Destroy(agent);	
		}
		modelObject.transform.position = new Vector3(x+currInstaceID * 200, modelHeight, -modelDistance);
		modelObject.transform.rotation = Quaternion.identity;
		
		SetGameObjectLayer( modelObject, 31 );
	}
	
	public void UpdateToView ()
	{
		if (modelObject == null) {
			return;
		}
		
		// Restores and re-collects the hierarchy, so children added since SetModel move to layer
		// 31 too.
		ResetGameObjectLayer();
		
		renderers.Clear();
		layers.Clear();
		
		SetGameObjectLayer( modelObject, 31 );
	}
	
	/// <summary>
	/// Depth-first walk that appends each object and its old layer at the same index of renderers
	/// and layers, which ResetGameObjectLayer relies on.
	/// </summary>
	private void SetGameObjectLayer( GameObject gameObject, int layer )
	{
		if( !gameObject )
			return;
		
		renderers.Add( gameObject );
		layers.Add( gameObject.layer );
		gameObject.layer = layer;

		for( int i = 0; i < gameObject.transform.childCount; ++i )
		{
			SetGameObjectLayer( gameObject.transform.GetChild( i ).gameObject, layer );
		}
	}
	
	private void ResetGameObjectLayer()
	{
		if( renderers != null && renderers.Count > 0 )
		{
			for( int i = 0; i < renderers.Count; ++i )
			{
				// Objects destroyed since they were collected are skipped.
				if( renderers[i] )
				{
					renderers[i].layer = layers[i];
				}
			}
		}
	}
	
	/// <summary>
	/// 释放
	/// </summary>
	public void Free()
	{
		// The main camera's layer 31 bit returns only when the instance count drops to zero. The
		// position slot comes from a separate counter, so new instances do not reuse an occupied
		// slot.
		InstanceCount --;
		if (InstanceCount <= 0 && Control.sceneManager.mainCamera != null) {
			Control.sceneManager.mainCamera.cullingMask |= int.MinValue;
		}
		if ( renderTarget ) {
			renderTarget.DiscardContents();
			renderTarget.Release();
			GameObject.DestroyImmediate( renderTarget );
		}
		
		GameObject.DestroyImmediate( cameraObject );

		// Layers are restored even if the model was destroyed; the transform is put back only if
		// the model still exists.
		ResetGameObjectLayer();
		if( !modelObject )
			return;
		
		modelObject.transform.position = modelPosition;
		modelObject.transform.rotation = modelRotation;
	}
}
