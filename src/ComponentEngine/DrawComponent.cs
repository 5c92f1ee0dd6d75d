/*
 * Draws a unit's overhead display with Unity's immediate-mode GUI: name, VIP icon, camp duty and
 * icon, guild flag and name, titles, master name, HP bar, freshman icon, score, floating prompt
 * messages and a chat bubble. Init must run first, because it creates the anchor GameObject above
 * the unit and the buff and prompt lists that Updated and AddPromptMsg use. The Modify methods
 * change content and measure text or icon sizes ahead of time. Each scene update, Updated checks
 * whether the anchor is on screen and lays out every rect upward from the name. OnGUI then draws
 * from those rects. Guild and title icons come from Resource.GetIcon and are given back with
 * Resource.FreeIcon when they are replaced and in Deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ComponentEngine
{
	/// <summary>
	/// 绘制组件.
	/// </summary>
	public sealed class DrawComponent : DomeComponent,
		DomeInterface,
		DomeSceneUpdateEvent, DomeSceneRenderUIEvent
	{
		/// <summary>
		/// One title line above the name, drawn either as a row of icons or as a text label;
		/// strIcon holds the icon names in the same slots as tex so that they can be freed by name.
		/// </summary>
		public class Title
		{
			public Rect rect;
			public string strName;
			public Texture2D[] tex;
			public string[] strIcon;

			/// <summary>
			/// Frees each loaded icon by its name and clears that slot; slots that never loaded an
			/// icon are skipped, and the arrays themselves are kept.
			/// </summary>
			public void Free()
			{
				if (tex != null)
				{
					for (int i = 0; i < tex.Length; ++i)
					{
						if (tex[i] != null)
						{
							tex[i] = null;
							Resource.FreeIcon(strIcon[i]);
						}
					}
				}
			}

			/// <summary>
			/// Icons are drawn left to right inside a GUI group, so their coordinates are relative
			/// to rect; with no icon loaded, the title falls back to a text label.
			/// </summary>
			public void Draw(Color color, GUIStyle style)
			{
				if (tex != null && tex.Length > 0)
				{
					GUI.BeginGroup(rect);

					// The row height comes from rect, which ModifyTitleInfo sets to the height of
					// the last icon that loaded.
					Rect r = new Rect(0, 0, 0, rect.height);
					for (int i = 0; i < tex.Length; ++i)
					{
						if (tex[i] == null)
							continue;
						r.width = tex[i].width * Utils.imageScaleX;
						GUI.DrawTexture(r, tex[i]);
						r.x += tex[i].width;
					}

					GUI.EndGroup();
				}
				else
				{
					DrawLabel(strName, rect, color, style);
				}
			}
		}

		/// <summary>
		/// Used both as the minimum vertical gap between stacked prompt messages and as the default
		/// lifetime of a monster chat bubble.
		/// </summary>
		private const float PROMPT_INTERVAL = 3f;			// 提示消息间隔
		/// <summary>
		/// Number of prompt slots; AddPromptMsg drops a message when all of them are taken.
		/// </summary>
		private static int MAX_PROMPT = 5;					// 提示消息最大数量

		/// <summary>
		/// 显示在头顶的名字锚点
		/// </summary>
		private GameObject headCube;

		/// <summary>
		/// Recomputed every update by UpdateHeadVisibleToCamera; while it is false, Draw does
		/// nothing and Updated skips all layout.
		/// </summary>
		private bool isHeadVisibleToCamera = false;

		private GUIStyle myNameStyle;
		private Color myNameColor = Color.cyan;
		private Color guildNameColor = Color.cyan;
		private Color titleNameColor = Color.cyan;
		private Color campNameColor = Color.cyan;
		private Color petTitleColor = Color.cyan;
		private Rect myNameRect;
		private Rect myCampDutyRect;
		/// <summary>
		/// ModifyNameRect recomputes this every update; the VIP icon moves it when it shifts the
		/// name.
		/// </summary>
		private float fCenterX;					// 所有提示文本的中心线
		/// <summary>
		/// Starts at the top of the name and moves up as each layer is stacked, so that the next
		/// layer is placed above it.
		/// </summary>
		private float fMaxHeight;			// 文字最高点
		private string strCampDuty;

		private Texture2D hpBgTex;
		private Texture2D hpTex;			// Hp图
		private Rect myHpRectBg;			// Hp底图位置
		private Rect myHpRect;				// Hp图位置
		private float fHp;					// Hp百分比
		private bool isShowHp = true;		// 显示血条 
		private string strName;				// 玩家名称
		private bool isShowName = true;		// 是否显示名称
		private bool isOnlyShowName = false;
		private PromptMsg[] promptToShow;	// 提示消息
		private MsgBubble msgBubble = null;	// 对话框
		private EUnitType unitType;
		private byte bProfessorCamp = 0;
		private bool isFriendToLocalPlayer;	// 与本地玩家友好
		private bool isNeedDrawFreshman;	//需要绘制血条

		private Texture2D vipTex;
		private Texture2D guildTex;
		private static Texture2D freshmanTex;
		private string strGuildTex;			// 公会旗帜ID
		private string strGuildName;		// 公会名字
		private string strMyMaster;			//拥有者名字
		private Rect myMasterNameRect;		// 拥有者名字显示位置
		private Rect myGuildTexRect;		// 公会旗帜显示位置
		private Rect myGuildNameRect;		// 公会名字显示位置
		private Rect vipRect;				// vip图标显示位置
		private Rect freshmanRect;			// 新手
		private Title[] titles;				// 称号名称
		private bool isDeath = false;
		private Rect rectCampIcon = new Rect(0, 0, 27 * Utils.imageScaleX, 31 * Utils.imageScaleX);
		private float fControllerHeight;

		private List<ElemDrawer> elemDrawers;

		public bool InUiShowDis = true;

		/// <summary>
		/// Slot of the last non-combat prompt that was positioned, or -1 when there is none.
		/// </summary>
		private int iLastPromptIndex = -1;			// 上一条飘字的下标
		
		//数字
		private int iScore;
		private string strScore;
		private Rect scoreTexRect;
		private Rect scoreNumberRect;
		private float fScoreWidth;
		public static Texture2D scoreTex;

		/// <summary>
		/// The shared name style starts at font size 20; every drawing method that changes its size
		/// sets it back to 20.
		/// </summary>
		public DrawComponent()
		{
			myNameStyle = new GUIStyle();
			myNameStyle.font = CommonFont.commonFont;
			myNameStyle.fontSize = CommonFont.Size20;
			myNameStyle.normal.textColor = Color.black;

			DomeComponentMeta.RegistryObject(this);
		}

		/// <summary>
		/// 组件反初始化
		/// </summary>
		public override void Deactivated()
		{
			// Gives back the guild flag and every title icon, then unregisters this component,
			// which the constructor registered.
			base.Deactivated();

			if (guildTex != null)
			{
				Resource.FreeIcon(strGuildTex);
			}

			if (titles != null)
			{
				foreach (Title title in titles)
				{
					title.Free();
				}
			}

			DomeComponentMeta.UnRegistryObject(this);
		}

		/// <summary>
		/// 编辑参数
		/// </summary>
		/// <param name="unit">
		/// A <see cref="DomeUnitCore"/>
		/// </param>
		public void Init(DomeUnitCore unit)
		{
			// An early return here leaves the anchor and the buff and prompt lists unset.
			if (unit == null || unit.Transform == null)
			{
				isHeadVisibleToCamera = false;
				return;
			}
			
			// Falls back to a height of 2 when the unit has no controller.
			fControllerHeight = unit.Controller != null ? unit.Controller.height : 2;

			strName				= unit.strName;
			// The anchor is parented to the unit so it follows it; its local height is set again
			// below, depending on mount or wing.
			headCube			= new GameObject();
			headCube.name		= "HeadCube";
			headCube.transform.parent			= unit.Transform;
			headCube.transform.localPosition	= new Vector3(0, fControllerHeight, 0);

			isOnlyShowName		= unit.isOnlyShowName;
			petTitleColor		= unit.petTitleColor;
			myNameColor			= unit.myNameColor;
			guildNameColor		= unit.guildNameColor;
			titleNameColor		= unit.titleNameColor;
			campNameColor		= unit.campNameColor;
			bProfessorCamp		= unit.bProfessionCamp;
			strCampDuty			= unit.strCampDuty;
			
			isShowName			= unit.isShowName;
			isShowHp			= unit.isShowHp;
			// Counts as friendly when there is no local player; otherwise the camps must match.
			isFriendToLocalPlayer = true;
			isNeedDrawFreshman = unit.isFreshman && DomeSceneCore.Instance.eSceneType == ESceneType.EWild;
			elemDrawers			= new List<ElemDrawer>();
			
			if (DomeSceneCore.Instance.LocalPlayerUnit != null)
			{
				isFriendToLocalPlayer =
					unit.bCamp == DomeSceneCore.Instance.LocalPlayerUnit.bCamp;
			}

			// Offsets match SetMount and SetWing: with a controller height of 2, mounted gives
			// 1.2, winged gives 2.8, otherwise 2.2.
			if (unit.HasMount)
				headCube.transform.localPosition = new Vector3(0, fControllerHeight - 0.8f, 0);
			else if (unit.HasWing)
				headCube.transform.localPosition = new Vector3(0, fControllerHeight + 0.8f, 0);
			else
				headCube.transform.localPosition = new Vector3(0, fControllerHeight + 0.2f, 0);

			unitType			= unit.uType;

			// Monsters with iSmallType 3 or above never show an HP bar.
			if (unitType == EUnitType.EMonster && unit.iSmallType >= 3)
			{
				isShowHp = false;
			}

			promptToShow		= new PromptMsg[MAX_PROMPT];

			// These run before the HP rects are created; they only need the name style from the
			// constructor.
			ModifyVipLevel(unit.bVipLevel);
			ModifyGuildInfo(unit.strGuildName, unit.strGuildDuty, unit.strGuildFlagIcon);
			ModifyTitleInfo(unit.strTitleName, unit.strTitleIcon);
		
			myHpRectBg			= new Rect();
			myHpRect			= new Rect();

			scoreTexRect = new Rect();
			scoreNumberRect = new Rect();

			// scoreTex is static; if it is not assigned before Init, the score icon rect keeps a
			// size of zero.
			if (scoreTex != null)
			{
				scoreTexRect.width = scoreTex.width * Utils.imageScaleX;
				scoreTexRect.height = scoreTex.height * Utils.imageScaleY;
			}
		}

		/// <summary>
		/// 设置贴图
		/// </summary>
		/// <param name="hp_bg">
		/// A <see cref="Texture2D"/>
		/// </param>
		/// <param name="hp">
		/// A <see cref="Texture2D"/>
		/// </param>
		public void SetTexture(Texture2D hp_bg, Texture2D hp, Texture2D freshman)
		{
			hpBgTex = hp_bg;
			hpTex = hp;
			// freshmanTex is static, so the last call sets the texture for every instance.
			freshmanTex = freshman;

			if (freshmanTex != null)
			{
				freshmanRect.width = freshmanTex.width * Utils.imageScaleX;
				freshmanRect.height = freshmanTex.height * Utils.imageScaleY;
			}

			// If either HP texture is missing, the bar stays off for this component.
			if (hpBgTex == null || hpTex == null)
			{
				isShowHp = false;
				return;
			}

			myHpRectBg.width = hpBgTex.width * Utils.imageScaleX;
			myHpRectBg.height = hpBgTex.height * Utils.imageScaleY;

			myHpRect.width = hpTex.width * Utils.imageScaleX;
			myHpRect.height = hpTex.height * Utils.imageScaleY;
		}

		public void SetMount(bool up)
		{
			// Dismounting puts the anchor at the wing height when the entity has a wing, and at
			// the plain height otherwise.
			if (!up)
			{
				if (Entity.Wing != null)
					SetWing(true);
				else
					headCube.transform.localPosition = new Vector3(0, fControllerHeight + 0.2f, 0);
			}
			else
			{
				headCube.transform.localPosition = new Vector3(0, fControllerHeight - 0.8f, 0);
			}
		}

		public void SetWing(bool up)
		{
			if (!up)
				headCube.transform.localPosition = new Vector3(0, fControllerHeight + 0.2f, 0);
			else
				headCube.transform.localPosition = new Vector3(0, fControllerHeight + 0.8f, 0);
		}

		/// <summary>
		/// buff修改
		/// </summary>
		/// <param name="elem"></param>
		public void ElemModify(ElemImplement elem, bool add)
		{
			if (add)
			{
				// Elements without an icon or a duration are never listed.
				if (elem.TexId <= 0 || elem.Duration <= 0)
					return;

				elemDrawers.Add(new ElemDrawer(elem, elem.Duration, elem.TexId));
			}
			else
			{
				// Only the first matching entry is removed, and its icon is freed.
				for (int i = 0; i < elemDrawers.Count; ++i)
				{
					if (elemDrawers[i].elem_data == elem)
					{
						elemDrawers[i].FreeIcon();
						elemDrawers.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 修改名字颜色
		/// </summary>
		/// <param name="color"></param>
		public void ModifyNameColor(Color color)
		{
			myNameColor = color;
		}

		/// <summary>
		/// 修改名字
		/// </summary>
		/// <param name="name"></param>
		public void ModifyName(string name)
		{
			strName = name;
		}

		//拥有者名字
		public void ModifyMasterName(string name)
		{
			// A null or empty name leaves the previous label; only pets get a label, worded
			// differently for normal and other pets.
			if (name == null || name == string.Empty )
				return;

			if (unitType == EUnitType.EPet)
			{
				strMyMaster = string.Format(S._("{0}的宠物"), name);
				if (!((DomeUnitCore)Entity).isNormalPet)
				{
					strMyMaster = string.Format(S._("{0}的变异宠物"), name);
				}
			}
		}

		/// <summary>
		/// 修改公会信息
		/// </summary>
		public void ModifyGuildInfo(string name, string duty, string icon)
		{
			// The old flag is given back only when the icon id changes.
			if (strGuildTex != null && strGuildTex != icon && guildTex != null)
			{
				Resource.FreeIcon(strGuildTex);
				guildTex = null;
			}

			// An empty guild name clears the label but keeps the stored icon id.
			if (name == null || name == string.Empty)
			{
				strGuildName = string.Empty;
				return;
			}

			strGuildName = string.Format("{0} {1}", name, duty);
			strGuildTex	 = icon;

			if (icon != null && icon != string.Empty)
			{
				guildTex = Resource.GetIcon(icon, 60, 60);
				if (guildTex != null)
				{
					// The flag rect has a fixed size of 57 scaled and truncated to whole pixels;
					// its position is set in ModifyNameRect.
					myGuildTexRect.width  = (int)(57 * Utils.imageScaleX);
					myGuildTexRect.height = (int)(57 * Utils.imageScaleY);
				}
			}
			myGuildNameRect = GetStringWidthAndHeight(strGuildName, myNameStyle);
		}

		/// <summary>
		/// 修改阵营职位信息
		/// </summary>
		/// <param name="camp">
		/// A <see cref="System.byte"/>
		/// </param>
		/// <param name="duty">
		/// A <see cref="System.String"/>
		/// </param>
		public void ModifyProfessionCamp(byte camp, string duty)
		{
			bProfessorCamp = camp;
			strCampDuty = duty;
		}

		/// <summary>
		/// 修改新手状态
		/// </summary>
		/// <param name="freshman"></param>
		public void ModifyFreshman(bool freshman)
		{
			isNeedDrawFreshman = freshman && DomeSceneCore.Instance.eSceneType == ESceneType.EWild;
		}

		/// <summary>
		/// 修改VIP等级
		/// </summary>
		/// <param name="level"></param>
		public void ModifyVipLevel(int level)
		{
			// A level of 0 or below leaves the current icon; larger levels are capped at the last
			// icon, for example level 15 with 10 icons gives index 9.
			if (level <= 0)
				return;

			level = Mathf.Clamp(level, 0, CommonTexture2.VipIcon.Length - 1);
			vipTex = CommonTexture2.VipIcon[level];

			if (vipTex != null)
			{
				vipRect.width  = vipTex.width * Utils.imageScaleX;
				vipRect.height = vipTex.height * Utils.imageScaleY;
			}
		}

		/// <summary>
		/// 修改称号信息
		/// </summary>
		/// <param name="names"></param>
		/// <param name="icons"></param>
		public void ModifyTitleInfo(string[] names, string[] icons)
		{
			// The previous titles give back their icons before new ones are built.
			if (titles != null && titles.Length > 0)
			{
				foreach (Title t in titles)
				{
					t.Free();
				}

				titles = null;
			}

			if (names == null || names.Length < 1)
				return;

			// The caller's arrays are reversed in place; titles[0] is stacked lowest, so the first
			// name given ends up at the top.
			System.Array.Reverse(names);
			System.Array.Reverse(icons);

			titles = new Title[names.Length];
			for (int i = 0; i < names.Length; ++i)
			{
				titles[i] = new Title();
				// Bars are removed from the displayed name.
				titles[i].strName	= names[i].Replace("|", string.Empty);
				titles[i].rect		= GetStringWidthAndHeight(titles[i].strName, myNameStyle);

				// When icons is shorter than names, the extra titles stay text-only.
				if (icons.Length > i)
				{
					// A bar-separated entry gives several icons drawn side by side.
					string[] icon_names = icons[i].Split('|');
					
					if (icon_names == null || icon_names.Length < 1)
						continue;
					
					titles[i].strIcon = new string[icon_names.Length];
					titles[i].tex = new Texture2D[icon_names.Length];
					float width = 0;
					float height = 0;
					for (int j = 0; j < icon_names.Length; ++j)
					{
						titles[i].strIcon[j] = icon_names[j];
						if (titles[i].strIcon[j] != null && titles[i].strIcon[j] != string.Empty)
						{
							titles[i].tex[j] = Resource.GetIcon(titles[i].strIcon[j], 60, 60);
							if (titles[i].tex[j] != null)
							{
								// Width sums the scaled icon widths, while height keeps the last
								// one; for example, icons 40 and 30 wide at scale 1 give 70.
								width += titles[i].tex[j].width * Utils.imageScaleX;
								height =  (titles[i].tex[j].height * Utils.imageScaleY);
							}
						}
					}
					
					if (width > 0)
					{
						titles[i].rect.width  = width;
						titles[i].rect.height = height;
					}
					else
					{
						// If no icon loaded, tex is cleared so that Title.Draw shows the text
						// instead.
						titles[i].tex = null;
					}
				}
			}
		}

		/// <summary>
		/// 绘制
		/// </summary>
		public void Draw()
		{
			if (!isHeadVisibleToCamera)
				return;

			// Dead units still show prompts and the bubble, but not their name, HP or freshman
			// icon.
			if (!isDeath)
			{
				if (isShowName)
					DrawName();
				
				if (isNeedDrawFreshman)
					GUI.DrawTexture(freshmanRect, freshmanTex);
				if (isShowHp )
					DrawHpRect();
			}

			DrawPromptMsg();

			if (msgBubble != null)
			{
				msgBubble.Draw(myNameRect);
			}
		}

		/// <summary>
		/// 是否死亡
		/// </summary>
		public bool IsDeath
		{
			set { isDeath = value; }
		}

		/// <summary>
		/// 名字显示开关
		/// </summary>
		public bool IsShowName
		{
			get { return isShowName; }
			set { isShowName = value; }
		}

		/// <summary>
		/// 位置修改
		/// </summary>
		public void Updated(DomeSceneCore scene)
		{
			// Buffs tick even when the unit has no anchor or is off screen.
			for (int i = 0; i < elemDrawers.Count; ++i)
			{
				elemDrawers[i].Update();
			}

			if (headCube == null) return;

			UpdateHeadVisibleToCamera();

			if (!isHeadVisibleToCamera)
				return;

			// Must run before prompt positioning, the HP bar and the score, which all read
			// myNameRect, fCenterX or fMaxHeight.
			ModifyNameRect();

			if (msgBubble != null)
			{
				msgBubble.Action();
			}

			for (int i = 0; i < MAX_PROMPT; ++i)
			{
				if (promptToShow[i] == null)
					continue;

				int state = promptToShow[i].Action();
				// Action state STATE_OVER frees the slot. STATE_DELAY_END asks for the start
				// position to be recomputed.
				if (state == PromptMsg.STATE_OVER)
				{
					promptToShow[i] = null;
					// Forgets the last index so the next prompt is not spaced against a freed
					// slot.
					if (iLastPromptIndex == i)
						iLastPromptIndex = -1;
				}
				else if (state == PromptMsg.STATE_DELAY_END)
					CalculateMsgInitPos(promptToShow[i], i);
			}

			if (isShowHp)
				ModifyHpRect();

			if (iScore > 0)
			{
				ModifyScoreRect();
			}

		}

		public void OnGUI(DomeSceneCore scene)
		{
			Draw();
		}

		/// <summary>
		/// 添加一条飘字
		/// </summary>
		/// <param name="msg"></param>
		public void AddPromptMsg(PromptMsg msg)
		{
			// If every slot is full, the message is silently dropped.
			int i;
			for (i = 0; i < MAX_PROMPT; ++i)
			{
				if (promptToShow[i] == null)
				{
					promptToShow[i] = msg;
					// A message in STATE_DELAY gets its position later, when Action returns
					// STATE_DELAY_END.
					if (promptToShow[i].state != PromptMsg.STATE_DELAY)
						CalculateMsgInitPos(promptToShow[i], i);
					break;
				}
			}
		}

		/// <summary>
		/// 计算头顶是否在镜头内
		/// </summary>
		/// <param name="position"></param>
		/// <param name="camera"></param>
		/// <returns></returns>
		private bool IsVisibleFromCamera(Vector3 position, Camera camera)
		{
			// The point counts only when it is in front of the camera and strictly inside the
			// viewport, so a point exactly on an edge is outside.
			if (camera == null) return false;

			Vector3 viewPos = camera.WorldToViewportPoint(position);
			if (viewPos.z > 0 && viewPos.x > 0 && viewPos.x < 1 && viewPos.y> 0 && viewPos.y < 1)
			{
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// 计算名字显示中心
		/// </summary>
		/// <param name="name"></param>
		/// <param name="cam"></param>
		/// <param name="position"></param>
		/// <param name="style"></param>
		/// <returns></returns>
		private Rect GetStringRect(string name, Camera cam, Vector3 position, GUIStyle style)
		{
			if (cam == null || name == null)
				return new Rect();

			Vector2 size = style.CalcSize(new GUIContent(name));

			// Screen y grows upward while GUI y grows downward, so y is flipped and the text
			// height subtracted; the result is divided by the GUI scale. For example, with height
			// 720, screen y 400, text height 20 and scale 1, the rect starts at 300, so its bottom
			// sits on the anchor and its centre on x.
			Vector3 screenPos = cam.WorldToScreenPoint(position);
			screenPos.x = screenPos.x / GUIManager.gui_scale.x;
			screenPos.y = (Screen.height - screenPos.y - size.y) / GUIManager.gui_scale.y;

			return new Rect(screenPos.x - size.x / 2, screenPos.y, size.x, size.y);
		}

		/// <summary>
		/// 计算名字显示大小
		/// </summary>
		/// <param name="name"></param>
		/// <param name="style"></param>
		/// <returns></returns>
		private Rect GetStringWidthAndHeight(string name, GUIStyle style)
		{
			if (name == null)
				return new Rect();

            Vector2 size = style.CalcSize(new GUIContent(name));
			return new Rect(0, 0, size.x ,size.y);
		}

		private void UpdateHeadVisibleToCamera()
		{
			isHeadVisibleToCamera = false;
			
			// The local player is always treated as visible; other units are hidden when
			// InUiShowDis is false.
			if (Entity.iRealId == DomeSceneCore.Instance.LocalPlayerId)
			{
				isHeadVisibleToCamera = true;
				return;
			}
			if (!InUiShowDis)
				return;

			isHeadVisibleToCamera = headCube != null &&
				IsVisibleFromCamera(headCube.transform.position, Camera.main);
		}

		/// <summary>
		/// 怪物聊天
		/// </summary>
		/// <param name="content"></param>
		public void UpdateMonsterChat(string content, float remain_time = PROMPT_INTERVAL)
		{
			// One bubble is reused; each call restarts it with red text.
			if (msgBubble == null)
			{
				msgBubble = new MsgBubble();
			}
			msgBubble.InitAttr(content, Color.red, remain_time);
		}
		
		//修改数量信息
		public void ModifyScore(int score)
		{
			iScore = score;
			strScore = string.Format("X{0}", iScore);
			
			// A score of 0 or below leaves a zero-size rect and is not drawn.
			scoreNumberRect = new Rect();
			fScoreWidth = 0;
			
			if (score > 0)
			{
				scoreNumberRect = GetStringWidthAndHeight(strScore, myNameStyle);
				fScoreWidth = scoreNumberRect.width + scoreTexRect.width;
			}
		}

		/// <summary>
		/// 计算积分显示位置
		/// </summary>
		private void ModifyScoreRect()
		{
			// The icon and number are centred as a pair on fCenterX; the number's bottom sits at
			// fMaxHeight and the icon is centred on it vertically.
			scoreTexRect.x = fCenterX - fScoreWidth * 0.5f;			
			scoreNumberRect.x = scoreTexRect.x + scoreTexRect.width;
			scoreNumberRect.y = fMaxHeight - scoreNumberRect.height;
			
			scoreTexRect.y = scoreNumberRect.y + (scoreTexRect.height - scoreNumberRect.height) * 0.5f;
		}
		
		/// <summary>
		/// 计算名字显示位置
		/// </summary>
		private void ModifyNameRect()
		{
			// Shifting the name right by half the VIP width keeps the pair centred: with a name at
			// x 100 and width 80 and a VIP icon 20 wide, the name moves to 110, the icon to 90,
			// and the centre stays at 140.
			myNameRect = GetStringRect(strName, Camera.main, headCube.transform.position, myNameStyle);

			fCenterX = myNameRect.x + myNameRect.width * 0.5f;
			fMaxHeight = myNameRect.y;

			if (isShowName)
			{
				if (unitType == EUnitType.EPlayer || unitType == EUnitType.EPet)
				{
					if (vipTex)
					{
						myNameRect.x += vipRect.width * 0.5f;
						
						vipRect.y = myNameRect.y + (myNameRect.height - vipRect.height) * 0.5f;
						vipRect.x = myNameRect.x - vipRect.width;
				
						fCenterX = vipRect.x + (vipRect.width + myNameRect.width) * 0.5f;
					}

					if(bProfessorCamp != 0)
					{
						// The camp icon sits just right of the name, centred on it vertically.
						rectCampIcon.y = myNameRect.y + (myNameRect.height - rectCampIcon.height) * 0.5f;
						rectCampIcon.x = myNameRect.x + myNameRect.width;
					}

					if (strCampDuty != null && strCampDuty != string.Empty)
					{
						myCampDutyRect = GetStringWidthAndHeight(strCampDuty, myNameStyle);
						myCampDutyRect.x = fCenterX - myCampDutyRect.width * 0.5f;
						myCampDutyRect.y = fMaxHeight - myCampDutyRect.height;
						
						fMaxHeight = myCampDutyRect.y;
					}
					else
					{
						myCampDutyRect = new Rect();
					}

					// Duty, guild and titles are each placed just above fMaxHeight, which is then
					// raised to their top.
					if (strGuildName != string.Empty)
                    {
                        myGuildNameRect.x = fCenterX - myGuildNameRect.width * 0.5f;
                        myGuildNameRect.y = fMaxHeight - myGuildNameRect.height;

						if (guildTex)
						{
							// The flag sits left of the guild name, which moves right by half the
							// flag width to keep the pair centred.
							myGuildNameRect.x += myGuildTexRect.width * 0.5f;

							myGuildTexRect.y = myGuildNameRect.y + (myGuildNameRect.height - myGuildTexRect.height) * 0.5f;
							myGuildTexRect.x = myGuildNameRect.x - myGuildTexRect.width;
						}

                        fMaxHeight = myGuildNameRect.y;
                    }
					
					if (!isOnlyShowName && titles != null)
					{
						for (int i = 0; i < titles.Length; ++i)
						{
							titles[i].rect.x = fCenterX - titles[i].rect.width * 0.5f;
							titles[i].rect.y = fMaxHeight - titles[i].rect.height;

							fMaxHeight = titles[i].rect.y;
						}
					}
				}

				if (strMyMaster != null && strMyMaster != string.Empty)
				{
					// Measured at size 18 and placed above the name, leaving room for the guild
					// name's height.
					myNameStyle.fontSize = CommonFont.Size18;

					myMasterNameRect = GetStringWidthAndHeight(strMyMaster, myNameStyle);
					myMasterNameRect.x = fCenterX - myMasterNameRect.width * 0.5f;
					myMasterNameRect.y = myNameRect.y - myGuildNameRect.height - myMasterNameRect.height;

					myNameStyle.fontSize = CommonFont.Size20;
				}
			}

			if (isNeedDrawFreshman)
			{
				// The freshman icon goes on top of the whole stack.
				freshmanRect.x = fCenterX - freshmanRect.width * 0.5f;
				freshmanRect.y = fMaxHeight - freshmanRect.height;
			}
		}
		
		/// <summary>
		/// 计算血条显示位置
		/// </summary>
		private void ModifyHpRect()
		{
			// The bar sits just under the name, with the fill centred inside the background.
			myHpRectBg.y = myNameRect.y + myNameRect.height;
			myHpRectBg.x = fCenterX - myHpRectBg.width * 0.5f;

			myHpRect.x = myHpRectBg.x + (myHpRectBg.width - myHpRect.width) * 0.5f;
			myHpRect.y = myHpRectBg.y + (myHpRectBg.height - myHpRect.height) * 0.5f;

			if (Entity.CombatPart != null)
			{
				// For example, 30 of 120 HP gives 0.25; the result is kept between 0 and 1.
				fHp = (float)Entity.CombatPart.iCurrHp / Entity.CombatPart.iMaxHp;
				fHp = Mathf.Clamp(fHp, 0, 1);
			}
		}

		/// <summary>
		/// 绘制buff列表
		/// </summary>
		public void DrawElem(Rect startRect, float width)
		{
			// Each buff is drawn at startRect, moved right by width for every one.
			for (int i = 0; i < elemDrawers.Count; ++i)
			{
				elemDrawers[i].Draw(startRect);
				startRect.x += width;
			}
		}

		/// <summary>
		/// 绘制名字
		/// </summary>
		private void DrawName()
		{
			// Non-player names use a smaller font; each label sets the shared style's size back to
			// 20 afterwards.
			if (unitType != EUnitType.EPlayer)
			{
				myNameStyle.fontSize = CommonFont.Size18;
			}

			DrawLabel(strName, myNameRect, myNameColor, myNameStyle);

			myNameStyle.fontSize = CommonFont.Size20;

			if (strMyMaster != null && strMyMaster != string.Empty)
			{
				myNameStyle.fontSize = CommonFont.Size16;
				DrawLabel(strMyMaster, myMasterNameRect, petTitleColor, myNameStyle);
				myNameStyle.fontSize = CommonFont.Size20;
			}

			if (unitType == EUnitType.EPlayer || unitType == EUnitType.EPet)
			{
				if (vipTex)
				{
					GUI.DrawTexture(vipRect, vipTex);
				}

				if (strCampDuty != null && strCampDuty != string.Empty)
				{
					myNameStyle.fontSize = CommonFont.Size18;
					DrawLabel(strCampDuty, myCampDutyRect, campNameColor, myNameStyle);
					myNameStyle.fontSize = CommonFont.Size20;
				}

				if (strGuildName != null && strGuildName != string.Empty)
				{
					if (guildTex)
					{
						GUI.DrawTexture(myGuildTexRect, guildTex);
					}
					DrawLabel(strGuildName, myGuildNameRect, guildNameColor, myNameStyle);
				}
                
                if (bProfessorCamp != 0) 
                {
					GUI.DrawTexture(rectCampIcon, CommonTexture2.CampIcon[bProfessorCamp]);
				}

				if (!isOnlyShowName && titles != null)
				{
					for (int i = 0; i < titles.Length; ++i)
					{
						titles[i].Draw(titleNameColor, myNameStyle);
					}
				}
			}

			//积分
			if (iScore > 0)
			{
				GUI.DrawTexture(scoreTexRect, scoreTex);
				
				DrawLabel(strScore, scoreNumberRect, guildNameColor, myNameStyle);
			}
		}
		
		/// <summary>
		/// 绘制血条
		/// </summary>
		private void DrawHpRect()
		{
			GUI.DrawTexture(myHpRectBg, hpBgTex);
			// The group clips the fill to fHp of its width; for example, 0.25 of 100 leaves 25
			// visible from the left.
			GUI.BeginGroup(new Rect(myHpRect.x, myHpRect.y, fHp * myHpRect.width, myHpRect.height), string.Empty);
			GUI.DrawTexture(new Rect(0, 0, myHpRect.width, myHpRect.height), hpTex);
			GUI.EndGroup();
		}

		/// <summary>
		/// 绘制提示文本
		/// </summary>
		private void DrawPromptMsg()
		{
			for (int i = 0; i < MAX_PROMPT; ++i)
			{
				if (promptToShow[i] == null)
					continue;
				
				promptToShow[i].Draw();
			}
		}

		/// <summary>
		/// 计算提示文案起始位置
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="i"></param>
		private void CalculateMsgInitPos(PromptMsg msg, int i)
		{
			// The message may end during positioning, in which case its slot is freed.
			Rect posRect = msg.CalculatePos(myNameRect, myHpRectBg.height);
			
			if (msg.state == PromptMsg.STATE_OVER)
			{
				promptToShow[i] = null;
				return;
			}

			//战斗飘字不管
			if (msg.msgType == EMsgType.ECombat)
				return;

			//提示飘字需要增加间隔
			if (iLastPromptIndex != -1 && promptToShow[iLastPromptIndex] != null)
			{
				float used = posRect.y - promptToShow[iLastPromptIndex].Bottom;
				if (used < PROMPT_INTERVAL)
				{
					IncreasePromptMsg(PROMPT_INTERVAL - used, i);
				}
			}
			iLastPromptIndex = i;
		}

		/// <summary>
		/// 新的提示加入，同级上移
		/// </summary>
		/// <param name="dif"></param>
		/// <param name="index"></param>
		private void IncreasePromptMsg(float dif, int index)
		{
			for (int i = 0; i < MAX_PROMPT; ++i)
			{
				if (i == index || promptToShow[i] == null)
					continue;
			
				promptToShow[i].PosY = dif;
			}
		}

		/// <summary>
		/// A shared shadow style, copied from the caller's style on every DrawLabel call.
		/// </summary>
		private static GUIStyle FrameStyle = new GUIStyle();
		private static float fFramePix = 1;

		/// <summary>
		/// 绘制带阴影的文本
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rect"></param>
		/// <param name="c"></param>
		/// <param name="style"></param>
		public static void DrawLabel(string name, Rect rect, Color c, GUIStyle style)
		{
			if (name == null)
				return;

			// The caller's style takes the colour. A black copy of the text, with tags like <b>
			// stripped out, is drawn one pixel right and down, then the text itself on top, giving
			// a shadow.
			style.normal.textColor = c;
			FrameStyle.font = style.font;
			FrameStyle.fontSize = style.fontSize;
			FrameStyle.alignment = style.alignment;
			FrameStyle.wordWrap = style.wordWrap;
			FrameStyle.normal.textColor = Color.black;

			string noHTMLStr = System.Text.RegularExpressions.Regex.Replace(name, "<[^>]+>", string.Empty);

			GUI.Label(new Rect(rect.x + fFramePix, rect.y + fFramePix,
				rect.width, rect.height), noHTMLStr, FrameStyle);
			GUI.Label(rect, name, style);
		}
	}
}
