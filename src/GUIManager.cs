/*
 * Keeps the stack of open game windows and runs their open, close, per-frame action and draw steps
 * inside Unity's Update and OnGUI. Callers do not change the stack directly: OpenGUI and the
 * CloseGUI overloads only queue requests, and Update applies at most one close and then one open
 * per frame. Each applied change moves focus, updates the full-screen count, adjusts Control.Pause
 * and switches the camera mask. Windows with id 4 skip the stack and live in a separate tip list
 * that slides older tips upward. GUIResource loads scaled layout rectangles and textures from
 * layout files, and GuiData holds each window's position, size, flags and fade state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// GUIManager.cs
/// GUI管理类，负责GUI 的打开，关闭 处理，背景处理，游戏界面与GUI界面的衔接
/// 游戏中逻辑像是军师，GUI界面如同兵士，要随时听军师的指挥，GUIManager类起到桥梁的作用，
/// 所以GUI界面要在军师需要的时候，如期交上结果。
/// </summary>
public class GUIManager : MonoBehaviour {
	/// <summary>
	/// Signature for OnGUIOpened, fired by OpenGUI2 after a window is pushed, and OnGUIClosed,
	/// fired by Update after a window is unlinked from the stack.
	/// </summary>
	public delegate void GUIEventCallBack(IGUI igui);
	public GUIEventCallBack OnGUIOpened;
	public GUIEventCallBack OnGUIClosed;
	
	/// <summary>
	/// Last economic-bar button event recorded by GUIEvent; GetCurrentGUIActionType returns it once
	/// and resets it to -1.
	/// </summary>
	public int currentGUIEventType = -1;
	public int currentGUIFilterEventType = -1;
	
	// gui开启队列
	private Queue<IGUI> open_queue = new Queue<IGUI>();
	
	// gui关闭队列
	private Queue<IGUI> close_queue = new Queue<IGUI>();
	
	//缩放后的分辨率宽高
	public static float guiWidth;
	/// <summary>
	/// Together with guiWidth, the size a window must reach, after both are truncated to int, to
	/// count as full screen; e.g. a 1279.6-wide window against guiWidth 1280 truncates to 1279 and
	/// is not full screen.
	/// </summary>
	public static float guiHeight;
	
	// 当前三个UI公共类
	public static bool is43Screen = false;
	/// <summary>
	/// Scale factors copied here by GUIResource.Scale(int,int) each time a layout is loaded with
	/// auto scaling.
	/// </summary>
	public static float scaleUIX;
	public static float scaleUIY;
	/// <summary>
	/// Origin of the window whose Action is running; DoAction writes each window's x and y here
	/// just before calling its Action.
	/// </summary>
	public static float currShowUIox = 0;
	public static float currShowUIoy = 0;
	
	/// <summary>
	/// Set through SetControlObject; when set, OnGUI calls its DrawUI first in each pass.
	/// </summary>
	private Control control;
	
	// 当前打开界面控制类
	public int currentGUIType;
	
	// 当前打开界面响应事件
	public int currentEventType;
	
	/// <summary>
	/// Cleared each time the top window changes, just before that window's SetGUIResourceList runs.
	/// </summary>
	public List<GUIResource> guiResources = new List<GUIResource>();
	/// <summary>
	/// Shared layout for the top economic bar, loaded once from "FullScreenGUI" and centred by
	/// InitEconomicGuiRes.
	/// </summary>
	private GUIResource guiRes;
	
	/// <summary>
	/// expGroupRect is the clipping group recomputed on each draw; expRect is the same layout rect
	/// moved to the group's origin, so the bar texture is clipped rather than squeezed.
	/// </summary>
	private Rect expGroupRect;
	private Rect expRect;
	
	/// <summary>
	/// Cleared by CheckGuide once no window is open.
	/// </summary>
	public bool isNeedCheckGuide = false; // 需要检查是否有引导
	public bool isNeedCheckGuide2 = false;
	private const int TRIGGER_TIME = 5;
	private const float TRIGGER_INTER = 0.7f; // 两次点击间隔小于0.7s，认为是连续点击
	/// <summary>
	/// Time of the last click inside triggerRect and the number of rapid clicks since; see the
	/// debug toggle in Update.
	/// </summary>
	private float lastTime = 0;
	private int iCurrClickTime = 0;
	/// <summary>
	/// Layout rect 54 of guiRes shifted by the layout offset; it is only set once
	/// InitEconomicGuiRes has loaded guiRes.
	/// </summary>
	private Rect triggerRect;
	private Vector2 touchPos;
	
	private int guidCount = 0; // 界面id生成器
	/// <summary>
	/// Raised in OpenGUI2 and lowered in Update for windows that pass the full-screen size test;
	/// while above zero the fight GUI is not drawn and the joystick is off.
	/// </summary>
	private int full_screen_count = 0; // 全屏界面个数
	
	/// <summary>
	/// When true, OnGUI prints ray_hit.point beside the scaled mouse position.
	/// </summary>
	private bool show_ray_pos = false;
	private RaycastHit ray_hit;

	// --- UI ---
	LinkedList<IGUI> common_windows = new LinkedList<IGUI>();
	/// <summary>
	/// tipsInfoGUIs holds id-4 tip windows, oldest first, kept apart from common_windows, whose
	/// last node is the topmost, focused window.
	/// </summary>
	LinkedList<IGUI> tipsInfoGUIs = new LinkedList<IGUI>();
	
	/// <summary>
	/// Routes a filter event to its target. guitype 50 goes to the fight GUI. An open window gets
	/// it in its GuiData, except a full-screen container (id 8), where it goes to the left child
	/// and, only if a left child exists, to the right child. If no window of that type is open, the
	/// pair is kept in currentGUIType and currentEventType.
	/// </summary>
	public void SetFilterEvent( int guitype, int eventtype ) 
	{
		currentGUIFilterEventType = eventtype;

		if (guitype == 50) {
			GuiData gdata = Control.fightGUI.GetGUIData();
			gdata.filterEvent = eventtype;
		} else {
			IGUI igui = FindGUI(guitype);
			if (igui != null) {
				GuiData gdata = igui.GetGUIData();
				if (gdata.id == 8) {
					FullScreenGUI fg = (FullScreenGUI)igui;
					IGUI l = fg.GetLeftGUI();
					if (l != null) {
						l.GetGUIData().filterEvent = eventtype;
						if (fg.GetRightGUI() != null) {
							fg.GetRightGUI().GetGUIData().filterEvent = eventtype;
						}
					}
				} else {
					gdata.filterEvent = eventtype;
				}
			} else {
				currentGUIType = guitype;
				currentEventType = eventtype;
			}
		}
	}
	
	public void SetControlObject( Control control )
	{
		this.control = control;
	}
	
	/// <summary>
	/// DontDestroyOnLoad keeps this manager and its window stack alive across scene loads; the
	/// shared fonts, text, styles and textures are loaded here, before Update or OnGUI first run.
	/// </summary>
	void Awake() 
	{
		DontDestroyOnLoad(this);
		InitCommonResource();
	}
	
	void Update() 
	// Update is called once per frame
	{
		// -----------------------------------------------------------
		// gui关闭队列
		if (close_queue.Count > 0) {
			// A window no longer in common_windows is dropped without calling Close, but focus and
			// the camera are still refreshed below.
			IGUI igui = close_queue.Dequeue();
			SceneManager.isTouchGUIButton = true;
			
			LinkedListNode<IGUI> fi = common_windows.First;
			while (fi != null) {
				if (fi.Value == igui) {
					GuiData gdata = igui.GetGUIData();
					// The count is lowered with the same size test that raised it in OpenGUI2, so
					// the two stay balanced for a window closed once.
					if ((int)gdata.width >= (int)guiWidth && (int)gdata.height >= (int)guiHeight) {
						full_screen_count--;
					}
					break;
				}
				
				fi = fi.Next;
			}
			
			// The node is unlinked before OnGUIClosed and the guide hooks run, so they see the
			// stack without this window; Close runs last.
			if (fi != null) {
				common_windows.Remove(fi);
				
				if (OnGUIClosed != null) {
					OnGUIClosed(fi.Value);
				}
	
				// 若是客户端主线引导，激活关闭界面的触发
				Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.ECloseGUI,fi.Value.GetGUIData().id.ToString());
				Control.myGuideManager.CheckUiClose(fi.Value.GetGUIData().id);
				
				fi.Value.Close();
			}
			
			// Focus goes back to the new top window, which then rebuilds guiResources.
			if (common_windows.Last != null) {
				common_windows.Last.Value.SetFoucs(true);
				guiResources.Clear();
				common_windows.Last.Value.SetGUIResourceList();
			} else if (fi != null) {
				// This runs only when the dequeued window was found, so a window queued twice
				// lowers Pause once.
				Control.Pause--;
			}
			
			UpdateCamera();
		}

		// GUI开启队列
		if (open_queue.Count > 0) {
			// A window not yet in the stack is initialised and pushed by OpenGUI2; one already
			// there is moved to the top and refocused without Init, Open or a Pause change.
			IGUI igui = open_queue.Dequeue();
			if (igui != null) {
				LinkedListNode<IGUI> ret = common_windows.Find(igui);
				if (ret == null) {
					igui.Init();
					OpenGUI2(igui, common_windows);
				} else {
					if (common_windows.Last != null) {
						common_windows.Last.Value.SetFoucs(false);
					}
					common_windows.Remove(ret);
					common_windows.AddLast(ret);
					ret.Value.SetFoucs(true);
				}
				
				// 若是客户端主线引导，激活打开界面的触发
				Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.EOpenGUI,igui.GetGUIData().id.ToString());
				
				// Like the guide trigger above, the gift trigger fires both for a new window and
				// for one brought to the front.
				MyGiftTipManager.TriggerGift(GUIDef.GetGuiNameById(igui.GetGUIData().id),
					GiftTip.ETrigger.EOpenGUI, igui.GetGUIData().id.ToString());
				
				guiResources.Clear();
				igui.SetGUIResourceList();
				UpdateCamera();
			}
		}
		
		// Per-frame actions run in order: stacked windows, the props tip menu, then id-4 tips with
		// their slide movement.
		DoAction();
		GetPropsTipsGUI.Instance.Action();
		SpecialGUIAciton();
		
		// 检查是否可以激活摇杆
		if (Control.gameStatus == Control.STATUS_GAMELOOP) {
			// The joystick is switched off while the base scene is still loading or any
			// full-screen window is open.
			if (!Control.sceneManager.FinishLoadBaseScene || full_screen_count > 0) {
				if (InputManager.joySticks != null) {
					InputManager.joySticks.SetActive(false);
				}					
			} else {
				if (InputManager.joySticks != null) {
					InputManager.joySticks.SetActive(true);
				}
			}
		}

		// ============ debug 模式功能 ==============
		// 右上角点击5次会激活或者关闭引导，两次点击间隔大于0.7s认定为另一次
		if (Input.GetMouseButtonDown(0)) {
			// Input.mousePosition counts y from the bottom, while triggerRect uses GUI coordinates
			// from the top, so y is flipped. A click within 0.7 s of the previous one raises the
			// count and a slower one resets it to 0. In a quick run the second to seventh clicks
			// give 1 to 6, so the seventh click exceeds TRIGGER_TIME and toggles the guide.
			touchPos = Input.mousePosition;
			touchPos.y = UnityEngine.Screen.height - touchPos.y;
			if (triggerRect.Contains(touchPos)) {
				if (Time.time - lastTime < TRIGGER_INTER) {
					iCurrClickTime++;
					
					if (iCurrClickTime > TRIGGER_TIME) {
						Config.EnableGuide = !Config.EnableGuide;
						iCurrClickTime = 0;
					}
				} else {
					iCurrClickTime = 0;
				}
				lastTime = Time.time;
			}
		}
		
		// 全屏幕适配缩放系数，发行用

		gui_scale.x = (float)UnityEngine.Screen.width/ (float)Screen.src_width;
		// Ratio of the real screen to the design size; e.g. a 1920-wide screen with src_width 960
		// gives x = 2. OnGUI builds gui_matrix from these values.
		gui_scale.y = (float)UnityEngine.Screen.height/(float)Screen.src_height;
	}
	
	/// <summary>
	/// Updated every frame in Update and applied as GUI.matrix at the start of each OnGUI pass.
	/// </summary>
	public static Vector3 gui_scale = Vector3.one;
	public static Matrix4x4 gui_matrix = Matrix4x4.identity;
	
	void OnGUI() 
	{	
		// ---------- GUI缩放处理：可以按比例缩放 ----------
		gui_matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, gui_scale);
		GUI.matrix = gui_matrix;
		bool guiEnable = GUI.enabled;
		// Controls drawn directly by this pass accept input only with fewer than two touches, no
		// stacked window and input enabled. During Repaint they are enabled anyway, so they paint
		// normally instead of greyed out.
		GUI.enabled = (Input.touchCount < 2 && common_windows.Count == 0 && Control.inputManager.GetState()) ||
					(Event.current.type == EventType.Repaint);
		
		// 控制全局变量控制的GUI显示(施工中的界面, 显示操作摇杆)
		if(control) control.DrawUI();
		// The fight GUI is hidden while any full-screen window is open or the base scene is still
		// loading.
		if(Control.gameStatus == Control.STATUS_GAMELOOP && Control.sceneManager.FinishLoadBaseScene && full_screen_count == 0) {
			Control.fightGUI.Draw();
		}
		
		// 显示 UI 管理器所管理的所有 UI
		Show();
		
		// 特殊处理的GUI开始
		SpecialGUIDraw();
		
		// 折叠二级菜单
		GetPropsTipsGUI.Instance.Draw();
		
		// Restores the caller's GUI.enabled, so the label, guide and exit dialog drawn below are
		// not bound by the window rules.
		GUI.enabled = guiEnable;
		
		if (show_ray_pos) {
			GUI.Label(new Rect(Control.inputManager.ScaledScreenMousePosition.x-100.0f, Control.inputManager.ScaledScreenMousePosition.y-10.0f, 200.0f, 20.0f), ray_hit.point.ToString());
		}
		
		// 画引导界面
		if (Control.gameStatus == Control.STATUS_GAMELOOP) {
			// Drawn after windows and tips, so the guide overlay and the exit dialog appear above
			// them.
			Control.myGuideManager.Draw();
		}
		
		ExitGameGUI.Instance.Draw();
	}
	
	/// <summary>
	/// 先进先开，保证谁先传入给我，我就先弹出
	/// </summary>
	/// <param name="gui">Gui.</param>
	public void OpenGUI(IGUI gui)
	{
		// Nothing is drawn until a later Update dequeues the window; the same object queued twice
		// is opened once and then only moved to the top.
		open_queue.Enqueue(gui); // 队列排队处理
	}
	
	/// <summary>
	/// 依靠Id打开界面
	/// </summary>
	/// <param name="guiid">需要界面的ID</param>
	public bool OpenGUIById(int guiid, string[] parms, string gui_name = "") {
		// Returns true for every listed id, including 102 and id 81 with no parameters, which open
		// nothing; only unlisted ids return false. Parameters go through int.Parse, so a
		// non-numeric entry throws FormatException.
		switch (guiid) {
		case 81: // 充值界面
			// A second entry equal to 1 sets the flag; e.g. {"6","1"} calls OpenGiftGUI(gui_name,
			// 6, true).
			if (parms != null && parms.Length > 0) {
				if (parms.Length > 1) {
						StoreManager.OpenGiftGUI(gui_name, int.Parse(parms[0]), int.Parse(parms[1]) == 1);
				  } else {
						StoreManager.OpenGiftGUI(gui_name, int.Parse(parms[0]), false);
				  }
			}
			break;
		case 51:
			// Both "-1" and missing parameters give ChooseFubenGUI(-1, -1).
			if(parms != null && parms.Length > 0 && parms[0] != "-1") {
				OpenGUI(new ChooseFubenGUI(int.Parse(parms[0]), -1));
			} else {
				OpenGUI(new ChooseFubenGUI(-1, -1));
			}
			break;
		case 56:
			OpenGUI(new AwardGUI());
			break;
		case 102:
			break;
		case 59: // 幸运轮盘
			OpenGUI(new DigGUI());
			break;
		case 61:
			OpenGUI(new FashionGUI(EFashionType.ECloth, false));
			break;
		case 63:
			OpenGUI(new FashionGUI(EFashionType.EHead, false));
			break;
		case 62:
			OpenGUI(new FashionGUI(EFashionType.EWeapon, false));
			break;
		case 111:
			OpenGUI (new PetGUI (false));
			break;
		case 55:
			OpenGUI(new SkillGUI());
			break;
		case 57:
			if(parms != null && parms.Length > 0) {
				// parms[0] is cast to EStoreType; without it the gift store opens.
				OpenGUI(new StoreGUI((EStoreType)(int.Parse(parms[0]))));
			} else {
				OpenGUI(new StoreGUI(EStoreType.EGift));
			}
			break;
		case 58:
			if(parms != null && parms.Length > 0) {
					OpenGUI(new ReliveGUI(int.Parse(parms[0]) == 1));
			} else {
					OpenGUI(new ReliveGUI(false));
			}
			break;
		default:
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 打开GUI2.
	/// </summary>
	private void OpenGUI2(IGUI gui, LinkedList<IGUI> target_list) {
		// Called from Update only for a window not yet in the list. Id-4 tips are diverted to the
		// tip list before anything else. For other windows, the first one on an empty list raises
		// Control.Pause, which Update lowers when the list empties again.
		if (gui == null || target_list == null) {
			return;
		}
		
		GuiData gdata = gui.GetGUIData(); // 获得GUI结构体信息
		if ( gdata == null )
		{
			return;
		}
		
		if (SpecialGUIOpen(gdata, gui)) return;
		
		// 初始化经济类共用UI
		InitEconomicGuiRes();
		
		LinkedListNode<IGUI> lln = null;
		if (target_list.Count <= 0) {
			Control.Pause++;
		}

		lln = target_list.AddLast(gui);
		
		// The previous top loses focus before the new window gets a fresh guid, focus and Open.
		if (lln.Previous != null) {
			lln.Previous.Value.SetFoucs( false );
		}
		
		gui.GetGUIData().guid = GetGUID();
		gui.SetFoucs(true);
		gui.Open(); // 打开界面
		
		// Only windows smaller than the full-screen size play the open sound.
		if ((int)gdata.width >= (int)guiWidth && (int)gdata.height >= (int)guiHeight) {
			full_screen_count++;
		} else {
			Control.audioManager.PlaySound("yx_ui_chuangkou2", 0f, 0f); // 非全屏界面播放打开声效
		}
		
		if (OnGUIOpened != null) {
			OnGUIOpened(gui);
		}
	}
	
	private void CheckGuide() {
		if (isNeedCheckGuide && common_windows.Count <= 0) {
			isNeedCheckGuide = false;
		}
	}
	
	/// <summary>
	/// 关闭游戏中所有界面
	/// </summary>
	public void CloseAllGUI() {
		// Queues every stacked window from top to bottom, so the topmost closes first, one per
		// frame; tips are not included.
		LinkedListNode<IGUI> lln = common_windows.Last;
		while (lln != null) {
			close_queue.Enqueue(lln.Value);
			lln = lln.Previous;
		}
	}
	
	/// <summary>
	/// 关闭最近开启的GUI
	/// </summary>
	public void CloseGUI()
	{
		// Queues the current top window; with no windows nothing is queued.
		if (common_windows.Count > 0) {
			close_queue.Enqueue(common_windows.Last.Value);
		}
	}
	
	/// <summary>
	/// 根据界面ID关闭对应的界面
	/// </summary>
	public void CloseGUI( int id ) {
		// Id 4 closes the oldest tip at once. Other ids queue the lowest stacked window with that
		// id, and nothing is queued if none is open.
		if (SpecialGUIClose(id)) return;
		
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			if (lln.Value.GetGUIData().id == id) {
				break;
			}		
			lln = lln.Next;
		}
		
		if (lln != null) {
			close_queue.Enqueue(lln.Value);
		}
	}
	
	/// <summary>
	/// 通过界面对象关闭对应的界面
	/// </summary>
	public void CloseGUI(IGUI igui) {
		// Tips close immediately; other windows are queued, and Update skips a queued window that
		// is not in the stack.
		if (igui == null) return;
		
		if (SpecialGUIClose(igui)) return;

		close_queue.Enqueue(igui);
	}
	
	public int GetGUICount() {
		// Pending opens count as well, so a window requested this frame already makes
		// IsHaveOpenGUI true; tips are not counted.
		return common_windows.Count + open_queue.Count;
	}
	
	public bool IsHaveOpenGUI() {
		return (GetGUICount() > 0);
	}
	
	public bool IsHasOpenGUI(IGUI igui) {
		// Checks tips, then stacked windows, then pending opens.
		if(IsHasSpecialGUI(igui)) return true;
		if(common_windows.Contains(igui) || open_queue.Contains(igui)) return true;
		return false;
	}
	
	/// <summary>
	/// 根据界面id 中gui的列表中查找
	/// </summary>
	/// <returns>The GU.</returns>
	/// <param name="id">Identifier.</param>
	public IGUI FindGUI(int id) 
	{
		// Returns the lowest stacked window with this id, or null; tips and pending windows are
		// not searched.
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			if (lln.Value.GetGUIData().id == id) {
				break;
			}		
			lln = lln.Next;
		}
		if (lln != null) {
			return lln.Value;
		}
		return null;
	}
	
	/// <summary>
	/// 根据界面guid 中gui的列表中查找
	/// </summary>
	/// <returns>The GU.</returns>
	/// <param name="guid">Identifier.</param>
	public IGUI FindGUI(long guid) 
	{
		// Matches the guid that OpenGUI2 assigned from GetGUID when the window was pushed.
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			if (lln.Value.GetGUIData().guid == guid) {
				break;
			}		
			lln = lln.Next;
		}
		if (lln != null) {
			return lln.Value;
		}
		return null;	
	}
		
	/// <summary>
	/// 获得最近打开的 Gui
	/// </summary>
	/// <returns>The last GU.</returns>
	public IGUI GetLastGUI() {
		// Returns the window just below the top, or null when fewer than two are open.
		if ( common_windows.Last != null && common_windows.Last.Previous != null )
		{
			return common_windows.Last.Previous.Value;
		}
		return null;
	}
	
	/// <summary>
	/// 获得当前打开的 Gui
	/// </summary>
	/// <returns>The current GU.</returns>
	public IGUI GetCurrentGUI() {
		if ( common_windows.Last != null )
		{
			return common_windows.Last.Value;
		}
		return null;
	}
	
	/// <summary>
	/// 获得当前gui的区域
	/// </summary>
	/// <returns>The GU.</returns>
	public Rect GetGUIRect()
	{
		// With no open window the result is an all-zero rect.
		Rect rect = new Rect(0, 0, 0, 0);
		
		IGUI igui = GetCurrentGUI(); // 获得当前打开GUI
		if( igui != null && igui.GetGUIData() != null ) {
			rect.x = igui.GetGUIData().x;
			rect.y = igui.GetGUIData().y;
			rect.width = igui.GetGUIData().width;
			rect.height = igui.GetGUIData().height;
		}
		
		return rect;
	}
	
	/// <summary>
	/// 获取当前的事件操作,这里不需要queue只做立即响应要获得的数据
	/// </summary>
	/// <returns>The current GU.</returns>
	public int GetCurrentGUIActionType() 
	{
		// Read-and-reset, so each recorded event is returned only once.
		int ret = currentGUIEventType;
		currentGUIEventType = -1;
		return ret;
	}
	
	/// <summary>
	/// Draws stacked windows bottom to top, so later windows appear above earlier ones.
	/// </summary>
	private void Show() {
		LinkedListNode<IGUI> lln = common_windows.First;
		bool guiEnable = GUI.enabled;
		while (lln != null) {
			// Only the top window takes input, under the same touch and input checks as OnGUI.
			GUI.enabled = (Input.touchCount < 2 && lln == common_windows.Last && Control.inputManager.GetState()) ||
				(Event.current.type == EventType.Repaint); // 激活设置状态
			
			GuiData gdata = lln.Value.GetGUIData(); // gui界面信息
			// && binds tighter than ||, so the dark overlay goes behind the top window when more
			// than one is open, or behind any window with isShowBlack, and only while GUI.enabled
			// is true for it.
			if(lln == common_windows.Last && common_windows.Count > 1 || gdata.isShowBlack)
			{
				if(GUI.enabled)	
					FadeInOut.DrawAlpha( new Rect(0, 0, Screen.width, Screen.height) );
			}
			
			if (!gdata.ForceShowScene) {
				// Full-screen windows that hide the scene get layout image 14 stretched over the
				// screen behind them.
				if ((int)gdata.width >= (int)guiWidth && (int)gdata.height >= (int)guiHeight) {
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), guiRes.images[14]);
				}
			}
			
			lln.Value.Draw(); // 每个gui的Draw中，检测GuiData的状态对画面做出调整
			if(gdata.isDrawEconomic) DrawEconomic( gdata );
			
			lln = lln.Next;
		}
		
		GUI.enabled = guiEnable;
	}
	
	public void InitEconomicGuiRes()
	{
		// Loads once, with -1 offsets to centre the layout. triggerRect comes from this layout, so
		// the debug click area in Update keeps its default until this first runs.
		if( guiRes == null )
		{
			guiRes = new GUIResource("FullScreenGUI",true,-1,-1);
			expGroupRect = guiRes.rects[36];
			expRect = guiRes.rects[36];
			expRect.x = expRect.y = 0;

			triggerRect = guiRes.rects[54];
			triggerRect.x += guiRes.ox;
			triggerRect.y += guiRes.oy;
		}
	}
	
	public void DrawEconomic( GuiData gdata )
	{
		if( gdata != null )
		{
			int gid = gdata.id;
			// Windows 53, 54, 6 and 71 get no top bar.
			if( gid == 53 || gid == 54 || gid == 6 || gid == 71 ) return;//这些界面不显示顶部信息
		}
		GUI.BeginGroup(new Rect((int)guiRes.ox,(int)guiRes.oy,guiRes.width,guiRes.height));
		//体力
		GUI.DrawTexture(guiRes.rects[7],guiRes.images[7]);
		//充值抱体力的钱袋按钮
		if(GUI.Button(guiRes.rects[8],"",CommonStyle.circleAddBtnStyle))
		{
			GUIEvent(1);
		}
		GUI.DrawTexture(guiRes.rects[9],guiRes.images[9]);
		
		//钻石
		GUI.DrawTexture(guiRes.rects[11],guiRes.images[7]);
		//钻石充值按钮
		if(GUI.Button(guiRes.rects[12],"",CommonStyle.circleAddBtnStyle))
		{
			GUIEvent(2);
		}
		GUI.DrawTexture(guiRes.rects[13],guiRes.images[13]);
		
		//设置按钮
		if(GUI.Button (guiRes.rects[18],"",CommonStyle.setBtnStyle))
		{
			GUIEvent(3);
		}
		
		// 玩家头像按钮
		if(GUI.Button (guiRes.rects[4],"",GUIStyle.none))
		{
			GUIEvent(4);
		}
		//钻石数量
		Rect rect=guiRes.rects[10];
		int Ingot = PlayerManager.currRecord.Ingot;
		GUI.Label(rect,Ingot.ToString(),CommonText.str18rightStyles[0]);
		//体力数量
		GUI.Label(guiRes.rects[1],PlayerManager.currRecord.Coins.ToString(),CommonText.str18rightStyles[0]);
		//显示经验
		GUI.DrawTexture(guiRes.rects[3],guiRes.images[3]);
		GUI.DrawTexture(guiRes.rects[4],guiRes.images[4]);
		GUI.DrawTexture(guiRes.rects[5],guiRes.images[5]);
		
		//PLayer级别
		GUI.Label(guiRes.rects[6],PlayerManager.player.Level.ToString(),CommonText.str18middleStyles[0]);
		//显示经验条
		expGroupRect = guiRes.rects[36];
		// The group width scales with the experience fraction; e.g. a 200-wide rect with 30 of 120
		// experience gives a 50-wide group.
		expGroupRect.width *= (PlayerManager.player.CurExperience * 1.0f/PlayerManager.player.UpdateExperience);
		GUI.BeginGroup(expGroupRect);
		GUI.DrawTexture(expRect,guiRes.images[36]);
		GUI.EndGroup();
		GUI.DrawTexture(guiRes.rects[54],guiRes.images[54]);
		//右上角的总分数
		MyGUI.Label(guiRes.rects[2], PlayerManager.TotalScore.ToString(), CommonText.str20leftStyles[0], 2);
		
		GUI.EndGroup();
	}
	
	public void GUIEvent( int eventType )
	{
		// The event is recorded before the checks, so GetCurrentGUIActionType sees it even when no
		// window opens.
		Control.guiManager.currentGUIEventType = eventType;
		
		// Nothing opens while input is off or the guide blocks UI events; events 1 and 2 both open
		// the gift store.
		if( !Control.inputManager.GetState()) return;
		
		if ( !Control.myGuideManager.CanTriggerUiEvent(false) ) return;
		
		if ( eventType == 1 ) // 体力按钮跳到钻石界面
		{
			OpenGUI(new StoreGUI(EStoreType.EGift));
		}
		else if( eventType == 2 )
		{
			OpenGUI(new StoreGUI(EStoreType.EGift));
		}
		else if( eventType == 3 )
		{
			Control.guiManager.OpenGUI(new SetupGUI());
		}
		else if( eventType == 4 )
		{
			Control.guiManager.OpenGUI(new PlayerAttrGUI());
		}
	}
	
	/// <summary>
	/// 对所有的IGUI中的Action里进行操作数据
	/// </summary>
	private void DoAction() 
	{
		// Actions run bottom to top, each after currShowUIox and currShowUIoy are set to that
		// window's origin.
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			currShowUIox = lln.Value.GetGUIData().x;
			currShowUIoy = lln.Value.GetGUIData().y;
			lln.Value.Action(); // gui界面事件响应 
			lln = lln.Next;
		}
	}

	private void InitCommonResource()
	{
		CommonFont.Load(true);
		CommonText.Load(true);
		CommonStyle.Load(true);
		CommonTexture2.Load(true);
	}
	
	public IGUI GetGUIFromID(int id, string parm, string parm2 = null)
	{
		return null;
	}
	
	private void UpdateCamera() {
		// Scans from the top. If any window passes the full-screen test without ForceShowScene,
		// the main camera renders only the UI layer; otherwise int.MaxValue enables every layer
		// except 31.
		if (!Camera.main) return;
		bool need_show_scene = true;
		LinkedListNode<IGUI> lln = common_windows.Last;
		while (lln != null) {
			GuiData gdata = lln.Value.GetGUIData();
			if (!gdata.ForceShowScene) {
				if ((int)gdata.width >= (int)guiWidth && (int)gdata.height >= (int)guiHeight) {
					need_show_scene = false;
					break;
				}
			}
			lln = lln.Previous;
		}

		if (!need_show_scene) {
			Camera.main.cullingMask = LayerMask.GetMask("UI");
		} else {
			Camera.main.cullingMask = int.MaxValue;
		}
	}
	
	private bool GetMaskType(int type)
	{
		return true;
	}
	
	public void RestoreAllGUI() {
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			IGUI gui = lln.Value;
			if (gui != null) {
				// Mirrors SetFilterEvent by resetting every stacked window's filter to -1; the
				// fight GUI and currentGUIType/currentEventType are left unchanged.
				if (gui.GetGUIData().id == 8) {
					FullScreenGUI fg = (FullScreenGUI)gui;
					IGUI l = fg.GetLeftGUI();
					if (l != null) {
						l.GetGUIData().filterEvent = -1;
						if (fg.GetRightGUI() != null) {
							fg.GetRightGUI().GetGUIData().filterEvent = -1;
						}
					}
				} else {
					gui.GetGUIData().filterEvent = -1;
				}
			}
			
			lln = lln.Next;
		}
	}
	
	public void SendPropModifyEvent() {
		LinkedListNode<IGUI> lln = common_windows.First;
		while (lln != null) {
			// Windows with these ids must implement IPropModify; the cast throws
			// InvalidCastException otherwise.
			switch (lln.Value.GetGUIData().id) {
			case 54:
			case 55:
			case 57:
			case 61:
			case 62:
			case 63:
			case 0:
			case 9:
			case 81:
			case 111:
				((IPropModify)lln.Value).PropModifyEvent();
				break;
			}
			
			lln = lln.Next;
		}
		
		if (PlayerManager.IsInFuben) {
			Control.fightGUI.ResetSkillUseNeed();
		}
	}
	
	#region 通用处理 
	private int GetGUID() 
	{
		// Numbers start at 1 and rise by one per pushed window. When the increment reaches
		// int.MaxValue the counter is reset and 0 is returned, then numbering restarts at 1.
		guidCount++;
		if (guidCount >= int.MaxValue) 
		{
			guidCount = 0;
		}

		return guidCount;
	}
	#endregion
	
	#region 特殊处理
	private bool SpecialGUIOpen(GuiData guiData, IGUI gui ) {
		// Each older tip is pushed up by the newest tip's height over 0.2 s; e.g. height 40 adds
		// 40 to its distance and sets its speed to 200 per second.
		if (guiData.id == 4) {
			gui.Open();
			LinkedListNode<IGUI> i = tipsInfoGUIs.First;
			LinkedListNode<IGUI> l = tipsInfoGUIs.Last;
			float h = 0;
			if (l != null && l.Value.GetGUIData() != null) {
				h = l.Value.GetGUIData().height;
			}

			while (i != null) {
				GuiData g = i.Value.GetGUIData();
				g.startMoveTime = Time.time;
				g.moveTime = 0.2f;
				// Distance accumulates, so two tips opened in quick succession push older ones
				// twice as far.
				g.fMoveDistance += h;
				g.fMoveSpeed = h/0.2f;
				i = i.Next;
			}
			
			
			tipsInfoGUIs.AddLast(gui);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Closes every tip and empties the list.
	/// </summary>
	private void SpecialGUICloseAll() {
		LinkedListNode<IGUI> lln = tipsInfoGUIs.First;
		while (lln != null) {
			lln.Value.Close();
			lln = lln.Next;
		}
		tipsInfoGUIs.Clear();
	}
	
	private bool SpecialGUIClose(int id) {
		// Returns true for id 4 even when no tip is open, so CloseGUI(int) never queues a stacked
		// id-4 window.
		if (id == 4) {
			if (tipsInfoGUIs.First != null) {
				tipsInfoGUIs.First.Value.Close();
				tipsInfoGUIs.RemoveFirst();
			}
			return true;
		}
		return false;
	}
	
	private bool SpecialGUIClose(IGUI igui) {
		// The tip is closed even when it is not in the list.
		if (igui.GetGUIData().id == 4) {
			LinkedListNode<IGUI> lln = tipsInfoGUIs.First;
			while (lln != null) {
				if (lln.Value == igui) {
					tipsInfoGUIs.Remove(lln);
					break;
				}
				lln = lln.Next;
			}
			igui.Close();
			return true;
		}
		return false;
	}
	
	private void SpecialGUIAciton() {
		LinkedListNode<IGUI> lln = tipsInfoGUIs.First;
		while (lln != null) {
			GuiData guiData = lln.Value.GetGUIData();
			// Moves the tip up by speed times frame time until its remaining distance is no longer
			// positive.
			if(guiData.fMoveDistance > 0)
			{
				guiData.fMoveDistance -= guiData.fMoveSpeed * Time.deltaTime;
				guiData.y -= guiData.fMoveSpeed * Time.deltaTime;
			}
			lln.Value.Action();
			
			lln = lln.Next;
		}		
	}
	
	/// <summary>
	/// Tips are drawn after the stacked windows, so they appear above them.
	/// </summary>
	private void SpecialGUIDraw() {
		LinkedListNode<IGUI> lln = tipsInfoGUIs.First;
		while (lln != null) {
			lln.Value.Draw();
			lln = lln.Next;
		}
	}
	
	private bool IsHasSpecialGUI(IGUI igui) {
		LinkedListNode<IGUI> lln = tipsInfoGUIs.First;
		while (lln != null) {
			if (lln.Value == igui) {
				return true;
			}
			lln = lln.Next;
		}
		return false;
	}
	#endregion
}
/// <summary>
/// Layout for one screen: rects and images keyed by id from a layout file, with size and origin
/// scaled to the screen. images2 and freeFlag track the loaded textures in load order for Free and
/// Free2.
/// </summary>
public class GUIResource
{
	public Dictionary<int,Rect> rects;
	public Dictionary<int,Texture2D> images;
	public Texture2D[] images2;//保存使用的2D纹理对象
	public bool[] freeFlag;//标记所占内存是否要释放
	
	public int width;
	public int height;
	public float ox;
	public float oy;
	public float scale_x = 1f;
	public float scale_y = 1f;
	
	public GUIResource(string file,bool auto = true,int x = 0,int y = 0,bool fightgui = false){
		Load(file,auto,x,y,fightgui);
	}
	
	/// <summary>
	/// File order: width, height, a short rect count, five ints per rect (id, x, y, width, height),
	/// a short image count, then an int id and a name per image. A file missing from Layout/ is
	/// retried under the language folder.
	/// </summary>
	private void Load(string file,bool auto,int ox,int oy,bool fightgui = false){
		ReadFile rfile = new ReadFile("Layout/" + file);
		if(!rfile.CheckFile()) {
			rfile = new ReadFile("Layout/"+Config.language+"/"+file);
			rfile.CheckFile();
		}
		
		width = rfile.GetInt();
		height = rfile.GetInt();
		int rectNum = rfile.GetShort();
		rects = new Dictionary<int, Rect>();
		if(auto){
			// 根据分辨率获取缩放比
			Scale(Screen.width, Screen.height);
			width = (int)(width * scale_x);
			height = (int)(height * scale_y);
		}
		// -1 for either offset centres the layout on screen; other offsets are scaled.
		if(ox == -1 || oy == -1){
			// e.g. a scaled width of 800 on a 1280-wide screen gives ox 240. When both offsets are
			// 0, ox and oy keep their default 0.
			this.ox = 	(Screen.width - width)/2;
			this.oy = (Screen.height - height)/2;
		}
		else if(ox != 0 || oy != 0){
			this.ox = 	ox * scale_x;
			this.oy = 	oy * scale_y;
		}
		if(fightgui){
			int id = 0;
			Rect tr =  new Rect();
			for(int i = 0;i<rectNum;i++){
				id =    rfile.GetInt();
				tr.x = 	rfile.GetInt();
		    	tr.y = 	rfile.GetInt();
		    	tr.width = 	rfile.GetInt();
		    	tr.height = rfile.GetInt();
				// Fight rects are converted by Utils.GetFightRect and are not shifted by ox and
				// oy.
				rects[id] = Utils.GetFightRect(tr);
			}
		}else{
			for(int i = 0;i < rectNum;i++){
				int    id = 	rfile.GetInt();
				int    x = 	rfile.GetInt();
				int    y = 	rfile.GetInt();
				int    width  = rfile.GetInt();
				int    height = rfile.GetInt();
				// e.g. x 10 with scale_x 1.5 and ox 240 gives a rect x of 255.
				rects[id] = new Rect(x*scale_x + this.ox,y*scale_y + this.oy,width * scale_x,height * scale_y);
			}
		}
		int imageNum = rfile.GetShort();
		images = new Dictionary<int, Texture2D>();
		images2 = new Texture2D[imageNum];
		freeFlag = new bool[imageNum];
		for(int i = 0;i<imageNum;i++){
			int    id =    rfile.GetInt();
			
			string image = rfile.GetString();
			// 先替换成中文，如果不成功，换成英文，如果还不成功用图标代替
			images2[i] = Resources.Load("UI/"+ Config.language + "/" + image, typeof(Texture2D)) as Texture2D;
			if(images2[i] == null) {
				images2[i] = Resources.Load("UI/" + image, typeof(Texture2D)) as Texture2D;
			}
			if(images2[i] == null) {
				images2[i] = Resources.Load("UI/_icon", typeof(Texture2D)) as Texture2D;
			}
			
			// A repeated id overwrites the earlier entry in images, but both textures stay in
			// images2.
			freeFlag[i] = true;//需要释放
			images[id] = images2[i];
		}
		rfile.Close();
		rfile = null;
	}
	/// 
	/// 图片缩放处理
	/// 
	public void Scale(float x,float y){
		// Sets the factors directly, unlike the int overload.
		scale_x = x;
		scale_y = y;
		this.Action();
	}
	
	public void Scale(int screenw,int screenh)
	{
		// Takes the factors from Utils.scaleX and Utils.scaleY rather than from the screen
		// arguments, and copies them to GUIManager.scaleUIX and scaleUIY.
		scale_x = Utils.scaleX;
		scale_y = Utils.scaleY;
		GUIManager.scaleUIX = scale_x;
		GUIManager.scaleUIY = scale_y;
	}
	
	public void GetScale(out float x,out float y)
	{
		x = scale_x;
		y = scale_y;
	}
	
	private void Action(){
	}
	/// <summary>
	/// Shifts every rect by (x, y), multiplied by the scale when ok is true; e.g. x 20 with scale_x
	/// 1.5 moves each rect 30 to the right.
	/// </summary>
	public void Replace(bool ok,float x,float y){
		float kx = 0;
		float ky = 0;
		if(ok){
			kx = scale_x;
			ky = scale_y;
		}else{
			kx = 1;
			ky = 1;
		}
		int[] key = new int[rects.Count];
		int i = 0;
		// Keys are copied first because assigning through the indexer while enumerating Keys can
		// invalidate the enumerator.
		foreach(int t in rects.Keys){
			key[i++] = t;
		}
		
		for(int j = 0; j < key.Length;j++){
			Rect trect = rects[key[j]];
			trect.x += x * kx;
			trect.y += y * ky;
			rects[key[j]] = new Rect(trect.x,trect.y,trect.width,trect.height);
		}
	}
	
	//释放此UI资源对象
	public void Free(){
		//物理上的资源池清除
		for(int i = 0;i < images2.Length;i++){
			// Unloads each flagged texture from the Resources pool before the references are
			// dropped.
			if(freeFlag[i]) {
				Resources.UnloadAsset(images2[i]);//Resources对象资源池的资源 
				images2[i] = null;
			}
		}
		//逻辑上的资源池清除
		images2 = null;
		images.Clear();
		images = null;
		// After this, images and images2 are null, so the object cannot be drawn from again; rects
		// is emptied but kept.
		rects.Clear();
	}
	
	//释放此GUI资源对象,不释放物理内存
	public void Free2(){
		//逻辑上的资源池清除
		for(int i = 0;i < images2.Length;i++){
			// Same as Free but only drops references, so the textures stay loaded for other users.
			if(freeFlag[i]) {
				images2[i] = null;
			}
		}
		images2 = null;
		images.Clear();
		images = null;
		rects.Clear();
	}
}
public class GuiData
{
	/// <summary>
	/// Never assigned, so it keeps its default 0; a new GuiData starts in this state with
	/// filterEvent -1, the value RestoreAllGUI resets to.
	/// </summary>
	public static int STATUS_NOSHOW;
	public int id;
	public long guid;
	public float x;
	public float y;
	public float width;
	public float height;
	public bool ForceShowScene;
	public bool isShowBlack;
	public int status;
	public bool isCloseLastGUI;
	public bool isFocus;
	public bool isShow;
	public int filterEvent;
	
	/// <summary>
	/// Alpha starts at 0 and is changed only by OnStatus fades.
	/// </summary>
	private Color guiColor = new Color(1f,1f,1f,0);
	
	public float moveTime = 0;
	public float startMoveTime = 0;
	public float fMoveDistance = 0;
	public float fMoveSpeed = 0;
	
	public bool isDrawEconomic = false;
	
	public GuiData(){
		status = STATUS_NOSHOW;
		filterEvent = -1;
	}
	
	public static int STATUS_OPEN = 1;
	public static int STATUS_SHOW = 2;
	public static int STATUS_CLOSE = 3;
	public static int ANI_MODE1 = 1;  // 出现从小到大
	public static int ANI_MODE2 = 2;  // 出现从上到下
	
	// GUI外观控制
	public int OnStatus(){
		// The first call moves NOSHOW to OPEN. Each later OPEN call raises alpha by 0.05, so
		// reaching SHOW takes about 20 calls. CLOSE fades the same way down to NOSHOW, and SHOW
		// returns unchanged.
		if(status == STATUS_NOSHOW)
		{
			status = STATUS_OPEN;
		}
		else if(status == STATUS_OPEN)
		{
			if(guiColor.a >= 1){
				guiColor.a = 1;
				status = STATUS_SHOW;
			}else{
				// GUI.color is set only while fading; after SHOW is reached this method no longer
				// touches it.
				GUI.color = guiColor;
				guiColor.a += 0.05f;
			}
		}
		else if(status == STATUS_CLOSE)
		{
			if(guiColor.a <= 0){
				guiColor.a = 0;
				status = STATUS_NOSHOW;
			}else{
				GUI.color = guiColor;
				guiColor.a -= 0.05f;
			}
		}
		return status;
		
	}
}
