/*
 * Shows a window for one fashion category (cloth, head or weapon) and lets the player select,
 * preview, equip, unequip, unlock, buy, level up and star up its items. Init builds the layout
 * from a GUIResource and picks the starting selection. It also clones the player's character
 * elements into currElements, which drives an optional 3D preview. Draw renders the scrolling item
 * strip, the detail panel for selectFashion and the category totals. Each button stages its target
 * in a field (iClickIndex, iClickTab, selectedUpNeed, clickGoods) and then calls GUIEvent with a
 * numeric code. GUIEvent changes the shared Fashion objects and asks the managers to recompute
 * attributes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FashionGUI : IGUI, IPropModify
{
	/// <summary>
	/// Values held in iSelectTab and iClickTab; Window and SetCurrUpAttr compare against the
	/// literals 0 and 1.
	/// </summary>
	public const int TAB_STAR = 0;
	public const int TAB_LEVEL = 1;
	/// <summary>
	/// DrawStar is always called with a slot count of 4, matching this value.
	/// </summary>
	private const int MAX_STAR = 4;
	/// <summary>
	/// Each of fashinAttrNameRect, fashinAttrValueRect and fashinAttrBgRect has this many entries,
	/// so Window draws at most five category attribute rows.
	/// </summary>
	private const int MAX_FASHION_ATTR = 5;
	/// <summary>
	/// Action scrolls attrSlide only when there are more than this many rows, and SetCurrUpAttr
	/// shifts the attribute area down one row when there are fewer.
	/// </summary>
	private const int SLIDE_ATTR_COUNT = 4;
	private GUIResource guiRes;
	private GuiData gdata;
	private EFashionType ShowType;
	private Slide fashionSlide;
	private Slide attrSlide;
	private Rect attrSlideRect;
	private List<Fashion> currShowFashionList;
	/// <summary>
	/// Category-wide attribute totals from FashionManagr. Every event that changes equipment,
	/// level, star or ownership fetches them again.
	/// </summary>
	private AffectAttr[] currFashionAttr;
	private Fashion selectFashion;
	private int iSelectedIndex;
	/// <summary>
	/// The list index of the tile clicked in DrawFashionList. It is stored here because GUIEvent
	/// only takes an event code, and case 2 reads it.
	/// </summary>
	private int iClickIndex;
	private float fStarWidth;
	private int iSelectTab;
	/// <summary>
	/// The tab asked for by a tab button. GUIEvent case 1 copies it into iSelectTab only if it
	/// differs.
	/// </summary>
	private int iClickTab;
	private ModelView modelView;
	/// <summary>
	/// The preview model object passed to SetModel. Events 2 and 41 restyle it, and Close destroys
	/// it.
	/// </summary>
	private GameObject player;
	private Rect[] fashinAttrNameRect;
	private Rect[] fashinAttrValueRect;
	private Rect[] fashinAttrBgRect;
	/// <summary>
	/// The cost item most recently drawn by DrawLevelData, DrawStarData or DrawGetData. It is
	/// overwritten on each draw call.
	/// </summary>
	private Goods goods;
	private Goods clickGoods;
	private UpNeed selectedUpNeed;
	/// <summary>
	/// The preview's own element dictionary. Events 2 and 41 edit it without affecting the player's
	/// dictionary until an item is equipped.
	/// </summary>
	private Dictionary<string, CharacterElement> currElements;
	private bool isSunGUI;
	/// <summary>
	/// Either the next-level or the next-star attribute preview of the selected item, depending on
	/// the tab. SetCurrUpAttr sets it.
	/// </summary>
	private Dictionary<string, string> currFashionUpAttr;
	private GUIStyle levelUpStyle;
	private GUIStyle starUpStyle;
	/// <summary>
	/// sun_gui set to true skips building the ModelView in Init, so no preview is rendered and
	/// SetModel has no effect.
	/// </summary>
	public FashionGUI(EFashionType Type, bool sun_gui = false)
	{
		this.ShowType = Type;
		this.isSunGUI = sun_gui;
	}
	/// <summary>
	/// Must run before Draw, Action or GUIEvent, because all three use the fields built here.
	/// </summary>
	public void Init()
	{
		this.gdata = new GuiData();
		this.gdata.isShow = false;
		// An EFashionType outside these three cases leaves gdata.id at its default value.
		switch (this.ShowType)
		{
		case EFashionType.ECloth:
			this.gdata.id = GUIDef.GUI_FashionClothGUI;
			break;
		case EFashionType.EHead:
			this.gdata.id = GUIDef.GUI_FashionHeadGUI;
			break;
		case EFashionType.EWeapon:
			this.gdata.id = GUIDef.GUI_FashionWeaponGUI;
			break;
		}
		this.guiRes = new GUIResource("FashionGUI", true, 0, 0, false);
		this.gdata.width = this.guiRes.width;
		this.gdata.height = this.guiRes.height;
		this.gdata.x = this.guiRes.ox;
		this.gdata.y = this.guiRes.oy;
		this.gdata.isDrawEconomic = true;
		this.iSelectTab = 0;
		// Star spacing is the horizontal distance between two layout rects. DrawStar advances each
		// star slot by this width.
		this.fStarWidth = this.guiRes.rects[123].x - this.guiRes.rects[122].x;
		this.fashionSlide = new Slide(this.guiRes.rects[89], Control.inputManager, -1f, SlideType.LeftRight, 1000f);
		this.attrSlide = new Slide(this.guiRes.rects[42], Control.inputManager, -1f, SlideType.UpDown, 1000f);
		// Fetches the item list and category totals once. Later events mutate these same Fashion
		// objects instead of reloading them.
		this.currShowFashionList = FashionManagr.GetFashionAttr(this.ShowType);
		this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
		this.fashinAttrNameRect = new Rect[5];
		this.fashinAttrNameRect[0] = this.guiRes.rects[106];
		this.fashinAttrNameRect[1] = this.guiRes.rects[14];
		this.fashinAttrNameRect[2] = this.guiRes.rects[59];
		this.fashinAttrNameRect[3] = this.guiRes.rects[79];
		this.fashinAttrNameRect[4] = this.guiRes.rects[92];
		this.fashinAttrValueRect = new Rect[5];
		this.fashinAttrValueRect[0] = this.guiRes.rects[66];
		this.fashinAttrValueRect[1] = this.guiRes.rects[75];
		this.fashinAttrValueRect[2] = this.guiRes.rects[118];
		this.fashinAttrValueRect[3] = this.guiRes.rects[120];
		this.fashinAttrValueRect[4] = this.guiRes.rects[119];
		this.fashinAttrBgRect = new Rect[5];
		this.fashinAttrBgRect[0] = this.guiRes.rects[107];
		this.fashinAttrBgRect[1] = this.guiRes.rects[16];
		this.fashinAttrBgRect[2] = this.guiRes.rects[19];
		this.fashinAttrBgRect[3] = this.guiRes.rects[20];
		this.fashinAttrBgRect[4] = this.guiRes.rects[25];
		// Builds a new dictionary with a clone of each player element, so changing the preview's
		// entries does not change PlayerManager.player.elements.
		this.currElements = new Dictionary<string, CharacterElement>();
		if (PlayerManager.player.elements != null)
		{
			foreach (KeyValuePair<string, CharacterElement> current in PlayerManager.player.elements)
			{
				this.currElements.Add(current.Key, CharacterElement.Clone(current.Value));
			}
		}
		if (this.currShowFashionList != null)
		{
			// The scroll length is the item count times the height of one tile rect. With 8 items
			// and a 100-unit rect this gives 800.
			this.fashionSlide.MaxLength = (float)this.currShowFashionList.Count * this.guiRes.rects[90].height;
			this.iSelectedIndex = 0;
			// Defaults to the first item, then the loop moves the selection to the last item whose
			// onStatus is set. If items 1 and 3 are both equipped, index 3 ends up selected.
			this.selectFashion = this.currShowFashionList[this.iSelectedIndex];
			for (int i = 0; i < this.currShowFashionList.Count; i++)
			{
				if (this.currShowFashionList[i].onStatus)
				{
					this.iSelectedIndex = i;
					this.selectFashion = this.currShowFashionList[i];
				}
				this.currShowFashionList[i].LoadIcon(false);
				this.currShowFashionList[i].CheckNeed();
			}
			// Dresses the preview in the selected item's model before the preview character is
			// requested below.
			CharacterDownloader.ModifyCharacterElement(ref this.currElements, this.selectFashion.strModel, this.selectFashion.rimColor, string.Empty);
			this.SetCurrUpAttr();
		}
		this.levelUpStyle = new GUIStyle();
		this.levelUpStyle.normal.background = this.guiRes.images[65];
		this.levelUpStyle.active.background = this.guiRes.images[31];
		this.starUpStyle = new GUIStyle();
		this.starUpStyle.normal.background = this.guiRes.images[30];
		this.starUpStyle.active.background = this.guiRes.images[32];
		if (!this.isSunGUI)
		{
			// The model rect is shifted by the window origin, because ModelView works in screen
			// coordinates rather than inside the GUI group.
			Rect modelRect = this.guiRes.rects[91];
			modelRect.x += this.gdata.x;
			modelRect.y += this.gdata.y;
			this.modelView = new ModelView(modelRect, null, 0.5f, 1.5f, ViewMode.RenderBufferMode, 0.7f, 512, 512, 0f);
			ModelViewSync modelViewSync = new ModelViewSync();
			modelViewSync.strName = PlayerManager.player.strName;
			modelViewSync.strModelName = PlayerManager.player.strBaseModel;
			modelViewSync.elements = this.currElements;
			modelViewSync.iInGUI = this.gdata.id;
			modelViewSync.fSize = 1.35f;
			Control.assetManager.SetActorBornAsset(modelViewSync);
		}
	}
	public void Open()
	{
		this.gdata.isShow = true;
	}
	/// <summary>
	/// Setting gdata to null also stops Action and Draw, because both check it before doing
	/// anything.
	/// </summary>
	public void Close()
	{
		if (this.guiRes != null)
		{
			this.guiRes.Free();
			this.guiRes = null;
		}
		if (this.currShowFashionList != null)
		{
			for (int i = 0; i < this.currShowFashionList.Count; i++)
			{
				// Mirrors the LoadIcon(false) call in Init for every item in the list.
				this.currShowFashionList[i].LoadIcon(true);
			}
		}
		if (this.modelView != null)
		{
			this.modelView.Free();
			UnityEngine.Object.DestroyImmediate(this.player);
		}
		this.levelUpStyle = null;
		this.starUpStyle = null;
		this.gdata = null;
	}
	public void Action()
	{
		// Input is processed only while the window has focus. Sliders update only when their
		// content overflows: more than five tiles or more than four attribute rows.
		if (this.gdata != null && this.gdata.isFocus)
		{
			if (this.currShowFashionList != null && this.currShowFashionList.Count > 5)
			{
				this.fashionSlide.Update();
			}
			if (this.currFashionUpAttr != null && this.currFashionUpAttr.Count > 4)
			{
				this.attrSlide.Update();
			}
			if (this.modelView != null)
			{
				this.modelView.Update();
			}
		}
	}
	public void Draw()
	{
		if (this.gdata != null && this.gdata.isShow)
		{
			GUI.BeginGroup(new Rect(this.gdata.x, this.gdata.y, this.gdata.width, this.gdata.height));
			this.Window(this.gdata.id);
			GUI.EndGroup();
		}
	}
	/// <summary>
	/// Draws the tab buttons (not for the head type), the item strip, the upgrade preview and the
	/// selected item's detail panel. It also draws the preview render, the category totals and the
	/// close button. The selected tab's button is covered by a plain texture, and only the other
	/// tab's button is clickable.
	/// </summary>
	private void Window(int windowID)
	{
		bool enabled = GUI.enabled;
		GUI.DrawTexture(this.guiRes.rects[17], this.guiRes.images[17]);
		// The head type shows no tab buttons, so its iSelectTab stays at 0 and only star data is
		// shown.
		if (this.ShowType != EFashionType.EHead)
		{
			if (this.iSelectTab == 0)
			{
				if (GUI.Button(this.guiRes.rects[31], string.Empty, this.starUpStyle))
				{
					this.iClickTab = 1;
					this.GUIEvent(1);
				}
				GUI.DrawTexture(this.guiRes.rects[31], this.guiRes.images[65]);
				GUI.DrawTexture(this.guiRes.rects[32], this.guiRes.images[32]);
			}
			else
			{
				if (GUI.Button(this.guiRes.rects[32], string.Empty, this.levelUpStyle))
				{
					this.iClickTab = 0;
					this.GUIEvent(1);
				}
				GUI.DrawTexture(this.guiRes.rects[30], this.guiRes.images[30]);
				GUI.DrawTexture(this.guiRes.rects[65], this.guiRes.images[31]);
			}
		}
		this.DrawFashionList();
		this.DrawUpAttr();
		if (this.selectFashion != null)
		{
			this.DrawStar(this.guiRes.rects[122], this.fStarWidth, this.selectFashion.iStar, 4);
			GUI.Label(this.guiRes.rects[22], this.selectFashion.strName, CommonText.str18leftStyles[(int)this.selectFashion.bQuality]);
			GUI.Label(this.guiRes.rects[23], string.Format("Lv.{0}", this.selectFashion.iLevel), CommonText.str18leftStyles[0]);
			GUI.Label(this.guiRes.rects[60], this.selectFashion.strDes, CommonText.str16middleStyles[0]);
			// Owned items get equip, unequip or equipped controls plus tab-specific upgrade data.
			// Unowned items get a locked button and unlock or buy options from DrawGetData.
			if (this.selectFashion.HadGet)
			{
				if (this.selectFashion.onStatus)
				{
					// Only weapons can be unequipped here, through event 4. Other equipped types
					// show a button whose click is ignored.
					if (this.ShowType == EFashionType.EWeapon)
					{
						if (MyGUI.Button(this.guiRes.rects[80], S._("卸  下"), CommonStyle.greenSquareBtnStyle))
						{
							this.GUIEvent(4);
						}
					}
					else
					{
						MyGUI.Button(this.guiRes.rects[80], S._("已装备"), CommonStyle.buttonGrayStyle);
					}
				}
				else if (MyGUI.Button(this.guiRes.rects[80], S._("装  备"), CommonStyle.greenSquareBtnStyle))
				{
					this.GUIEvent(3);
				}
				switch (this.iSelectTab)
				{
				case 0:
					this.DrawStarData();
					break;
				case 1:
					// On the level tab, a marker appears at rects[34] when a star-up is available.
					// This points the player to the other tab.
					if (this.selectFashion.canStarUp && (this.selectFashion.starUpLimit == null || this.selectFashion.starUpLimit.isMeetConditions))
					{
						GUI.DrawTexture(this.guiRes.rects[34], this.guiRes.images[18]);
					}
					this.DrawLevelData();
					break;
				}
			}
			else
			{
				switch (this.iSelectTab)
				{
				case 0:
					this.DrawStar(this.guiRes.rects[26], this.fStarWidth, this.selectFashion.iStar, 4);
					break;
				case 1:
					GUI.Label(this.guiRes.rects[70], string.Format("Lv.{0}", this.selectFashion.iLevel), CommonText.str20middleStyles[13]);
					break;
				}
				MyGUI.Button(this.guiRes.rects[80], S._("未解锁"), CommonStyle.buttonGrayStyle);
				this.DrawGetData();
			}
		}
		if (this.modelView != null && this.modelView.RenderTarget != null)
		{
			GUI.DrawTexture(this.guiRes.rects[91], this.modelView.RenderTarget);
		}
		if (this.currFashionAttr != null)
		{
			for (int i = 0; i < this.currFashionAttr.Length; i++)
			{
				// Stops at five rows because the three rect arrays only hold five entries.
				if (i >= 5)
				{
					break;
				}
				GUI.Label(this.fashinAttrNameRect[i], this.currFashionAttr[i].strAffectAttr, CommonText.str16middleStyles[16]);
				GUI.DrawTexture(this.fashinAttrBgRect[i], this.guiRes.images[105]);
				GUI.Label(this.fashinAttrValueRect[i], this.currFashionAttr[i].strAffectValue, CommonText.str16middleStyles[0]);
			}
		}
		if (GUI.Button(this.guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
		{
			this.GUIEvent(0);
		}
	}
	/// <summary>
	/// Draws the upgrade marker on a tile when a star-up is possible and its limit is missing or
	/// met. The selected tile is skipped.
	/// </summary>
	private void DrawFashionUpState(Fashion fashion, Rect rect, bool selected)
	{
		if (selected)
		{
			return;
		}
		if (fashion.canStarUp && (fashion.starUpLimit == null || fashion.starUpLimit.isMeetConditions))
		{
			GUI.DrawTexture(rect, this.guiRes.images[18]);
		}
	}
	/// <summary>
	/// Lays the tiles out left to right inside the group at rects[89]. Each tile is offset by the
	/// slide position and advances by rects[90].width. Unowned tiles get a lock overlay, equipped
	/// tiles an extra background, and the selected tile a frame.
	/// </summary>
	private void DrawFashionList()
	{
		if (this.currShowFashionList == null || this.currShowFashionList.Count <= 0)
		{
			return;
		}
		Vector2 vector = new Vector2(this.fashionSlide.CurrSlidePos - this.guiRes.rects[90].x, -this.guiRes.rects[90].y);
		GUI.BeginGroup(this.guiRes.rects[89]);
		for (int i = 0; i < this.currShowFashionList.Count; i++)
		{
			Rect rect = Slide.OffsetRect(this.guiRes.rects[21], vector, 0f, 0f);
			GUI.DrawTexture(rect, CommonTexture2.PropsColorBGSquare[(int)this.currShowFashionList[i].bQuality]);
			if (!this.currShowFashionList[i].HadGet)
			{
				GUI.DrawTexture(rect, this.currShowFashionList[i].icon);
				GUI.DrawTexture(Slide.OffsetRect(this.guiRes.rects[3], vector, 0f, 0f), this.guiRes.images[3]);
				// For unowned items, the marker means the item can be unlocked now. It is hidden
				// on the selected tile.
				if (i != this.iSelectedIndex && this.currShowFashionList[i].canGet)
				{
					GUI.DrawTexture(Slide.OffsetRect(this.guiRes.rects[18], vector, 0f, 0f), this.guiRes.images[18]);
				}
			}
			else if (this.currShowFashionList[i].onStatus)
			{
				GUI.DrawTexture(rect, this.guiRes.images[10]);
				GUI.DrawTexture(rect, this.currShowFashionList[i].icon);
				this.DrawFashionUpState(this.currShowFashionList[i], Slide.OffsetRect(this.guiRes.rects[18], vector, 0f, 0f), i == this.iSelectedIndex);
			}
			else
			{
				GUI.DrawTexture(rect, this.currShowFashionList[i].icon);
				this.DrawFashionUpState(this.currShowFashionList[i], Slide.OffsetRect(this.guiRes.rects[18], vector, 0f, 0f), i == this.iSelectedIndex);
			}
			if (i == this.iSelectedIndex)
			{
				GUI.DrawTexture(rect, this.guiRes.images[24]);
			}
			// The click counts only when the slide reports a click rather than a drag, so
			// scrolling does not change selection. A list of five or fewer never updates its slide
			// (see Action), so there every tap is a click.
			if (GUI.Button(rect, string.Empty, GUIStyle.none) && (this.fashionSlide.IsClick || this.currShowFashionList.Count <= 5))
			{
				this.iClickIndex = i;
				this.GUIEvent(2);
			}
			vector.x += this.guiRes.rects[90].width;
		}
		GUI.EndGroup();
	}
	/// <summary>
	/// Shows the next level and its cost when level-up data exists, or the current level and a
	/// maxed-out button when it does not. With canLevelUp set, the button is gray (it fires no
	/// event) once iLevel exceeds iStarLimitLevel. Event 40 itself refuses once iLevel reaches
	/// iStarLimitLevel or the player's level.
	/// </summary>
	private void DrawLevelData()
	{
		if (this.selectFashion.existLevelUpData)
		{
			GUI.Label(this.guiRes.rects[70], string.Format("Lv.{0}", this.selectFashion.iLevel + 1), CommonText.str20middleStyles[13]);
			GUI.Label(this.guiRes.rects[39], S._("升级消耗:"), CommonText.str16leftStyles[0]);
			if (this.selectFashion.levelUpNeed != null && this.selectFashion.levelUpNeed.goods != null)
			{
				this.goods = this.selectFashion.levelUpNeed.goods;
				GUI.DrawTexture(this.guiRes.rects[82], CommonTexture2.PropsColorBGSquare[(int)this.goods.bQuality]);
				GUI.DrawTexture(this.guiRes.rects[84], this.guiRes.images[84]);
				GUI.DrawTexture(this.guiRes.rects[82], this.goods.icon);
				GUI.Label(this.guiRes.rects[85], this.goods.strCount, CommonText.str18middleStyles[0]);
				if (this.selectFashion.canLevelUp)
				{
					if (this.selectFashion.iLevel > this.selectFashion.iStarLimitLevel)
					{
						if (this.ShowType != EFashionType.EHead)
						{
							GUI.Label(this.guiRes.rects[46], string.Format(S._("(已达当前星等最高等级)"), new object[0]), CommonText.str16middleStyles[7]);
						}
						MyGUI.Button(this.guiRes.rects[77], S._("升   级"), CommonStyle.bigGrayBtnStyle);
					}
					else
					{
						if (this.ShowType != EFashionType.EHead)
						{
							GUI.Label(this.guiRes.rects[46], string.Format(S._("(可提升最高等级:{0})"), this.selectFashion.iStarLimitLevel), CommonText.str16middleStyles[16]);
						}
						if (MyGUI.Button(this.guiRes.rects[77], S._("升   级"), CommonStyle.orangeSquareBtnStyle))
						{
							this.GUIEvent(40);
						}
						if (this.selectFashion.levelUpLimit == null || this.selectFashion.levelUpLimit.isMeetConditions)
						{
							GUI.DrawTexture(this.guiRes.rects[69], this.guiRes.images[69]);
						}
					}
				}
				else if (MyGUI.Button(this.guiRes.rects[77], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
				{
					this.selectedUpNeed = this.selectFashion.levelUpNeed;
					this.GUIEvent(42);
				}
				// A clickable overlay on the cost icon. It stores the shown goods so event 7 can
				// open their info window.
				if (GUI.Button(this.guiRes.rects[82], string.Empty, GUIStyle.none))
				{
					this.clickGoods = this.goods;
					this.GUIEvent(7);
				}
			}
		}
		else
		{
			GUI.Label(this.guiRes.rects[70], string.Format("Lv.{0}", this.selectFashion.iLevel), CommonText.str20middleStyles[13]);
			GUI.Button(this.guiRes.rects[77], S._("已满级"), CommonStyle.bigGrayBtnStyle);
		}
	}
	/// <summary>
	/// The star counterpart of DrawLevelData. It previews iStar + 1 stars and the star-up cost, or
	/// the current stars with a gray maxed button when no star-up data exists.
	/// </summary>
	private void DrawStarData()
	{
		if (this.selectFashion.existStarUpData)
		{
			this.DrawStar(this.guiRes.rects[26], this.fStarWidth, this.selectFashion.iStar + 1, 4);
			GUI.Label(this.guiRes.rects[39], S._("升星消耗:"), CommonText.str16leftStyles[0]);
			if (this.selectFashion.starUpNeed != null && this.selectFashion.starUpNeed.goods != null)
			{
				this.goods = this.selectFashion.starUpNeed.goods;
				GUI.DrawTexture(this.guiRes.rects[82], CommonTexture2.PropsColorBGSquare[(int)this.goods.bQuality]);
				GUI.DrawTexture(this.guiRes.rects[84], this.guiRes.images[84]);
				GUI.DrawTexture(this.guiRes.rects[82], this.goods.icon);
				GUI.Label(this.guiRes.rects[85], this.goods.strCount, CommonText.str18middleStyles[0]);
				if (this.ShowType != EFashionType.EHead)
				{
					GUI.Label(this.guiRes.rects[46], string.Format(S._("(星等限制最高等级:{0})"), this.selectFashion.iStarLimitLevel), CommonText.str16middleStyles[16]);
				}
				if (this.selectFashion.canStarUp)
				{
					if (MyGUI.Button(this.guiRes.rects[77], S._("升   星"), CommonStyle.orangeSquareBtnStyle))
					{
						this.selectedUpNeed = this.selectFashion.starUpNeed;
						this.GUIEvent(41);
					}
					if (this.selectFashion.starUpLimit == null || this.selectFashion.starUpLimit.isMeetConditions)
					{
						GUI.DrawTexture(this.guiRes.rects[69], this.guiRes.images[69]);
					}
				}
				else if (MyGUI.Button(this.guiRes.rects[77], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
				{
					this.selectedUpNeed = this.selectFashion.starUpNeed;
					this.GUIEvent(42);
				}
				if (GUI.Button(this.guiRes.rects[82], string.Empty, GUIStyle.none))
				{
					this.clickGoods = this.goods;
					this.GUIEvent(7);
				}
			}
		}
		else
		{
			this.DrawStar(this.guiRes.rects[26], this.fStarWidth, this.selectFashion.iStar, 4);
			MyGUI.Button(this.guiRes.rects[77], S._("满   级"), CommonStyle.bigBlueSquareBtnStyle);
		}
	}
	/// <summary>
	/// Draws max slots starting at startRect and moving right by width for each. Every slot gets
	/// the empty texture, and slots below star get the filled one on top. With star 2 and max 4,
	/// slots 0 and 1 are filled and slots 2 and 3 are empty.
	/// </summary>
	private void DrawStar(Rect startRect, float width, int star, int max)
	{
		for (int i = 0; i < max; i++)
		{
			GUI.DrawTexture(startRect, this.guiRes.images[125]);
			if (star > i)
			{
				GUI.DrawTexture(startRect, this.guiRes.images[26]);
			}
			startRect.x += width;
		}
	}
	/// <summary>
	/// Shows unlock options for an item the player does not own. If the unlock item's iPropId is
	/// from 11 to 999, it shows the item's strGet text and a gray unlock button. Otherwise it shows
	/// the cost, an unlock or get-materials button, and an info overlay. A separate buy button
	/// appears whenever buyNeed has goods.
	/// </summary>
	private void DrawGetData()
	{
		if (this.selectFashion.toGetNeed != null && this.selectFashion.toGetNeed.goods != null)
		{
			this.goods = this.selectFashion.toGetNeed.goods;
			if (this.goods.iPropId < 1000 && this.goods.iPropId > 10)
			{
				GUI.Label(this.guiRes.rects[12], this.selectFashion.strGet, CommonText.str16middleStyles[0]);
				MyGUI.Button(this.guiRes.rects[77], S._("解   锁"), CommonStyle.bigGrayBtnStyle);
			}
			else
			{
				GUI.Label(this.guiRes.rects[39], S._("解锁消耗:"), CommonText.str16leftStyles[0]);
				this.goods = this.selectFashion.toGetNeed.goods;
				GUI.DrawTexture(this.guiRes.rects[82], CommonTexture2.PropsColorBGSquare[(int)this.goods.bQuality]);
				GUI.DrawTexture(this.guiRes.rects[82], this.goods.icon);
				GUI.DrawTexture(this.guiRes.rects[84], this.guiRes.images[84]);
				GUI.Label(this.guiRes.rects[85], this.goods.strCount, CommonText.str18middleStyles[0]);
				if (this.selectFashion.canGet)
				{
					if (MyGUI.Button(this.guiRes.rects[77], S._("解   锁"), CommonStyle.orangeSquareBtnStyle))
					{
						this.selectedUpNeed = this.selectFashion.toGetNeed;
						this.GUIEvent(6);
					}
					GUI.DrawTexture(this.guiRes.rects[69], this.guiRes.images[69]);
				}
				else if (MyGUI.Button(this.guiRes.rects[77], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
				{
					this.selectedUpNeed = this.selectFashion.toGetNeed;
					this.GUIEvent(42);
				}
				if (GUI.Button(this.guiRes.rects[82], string.Empty, GUIStyle.none))
				{
					this.clickGoods = this.goods;
					this.GUIEvent(7);
				}
			}
		}
		if (this.selectFashion.buyNeed != null && this.selectFashion.buyNeed.goods != null)
		{
			this.goods = this.selectFashion.buyNeed.goods;
			if (MyGUI.Button(this.guiRes.rects[7], string.Empty, CommonStyle.bigGreenSquareBtnStyle))
			{
				this.GUIEvent(5);
			}
			// The same label uses a smaller style when the language matches the second LANGUAGES
			// entry.
			if (Config.language != Config.LANGUAGES[1])
			{
				MyGUI.Label(this.guiRes.rects[8], S._("立即解锁"), CommonText.str30middleStyles[0], 1f);
			}
			else
			{
				MyGUI.Label(this.guiRes.rects[8], S._("立即解锁"), CommonText.str20middleStyles[0], 1f);
			}
			GUI.Label(this.guiRes.rects[9], this.goods.NeedCount.ToString(), CommonText.str18rightStyles[0]);
			GUI.DrawTexture(this.guiRes.rects[11], this.goods.icon);
		}
	}
	/// <summary>
	/// Lists each key/value pair of currFashionUpAttr one row below the previous one. The rows are
	/// offset vertically by attrSlide inside attrSlideRect, which SetCurrUpAttr may have shifted.
	/// </summary>
	private void DrawUpAttr()
	{
		if (this.currFashionUpAttr == null || this.currFashionUpAttr.Count <= 0)
		{
			return;
		}
		Vector2 vector = new Vector2(-this.guiRes.rects[43].x, this.attrSlide.CurrSlidePos - this.guiRes.rects[43].y);
		GUI.BeginGroup(this.attrSlideRect);
		foreach (KeyValuePair<string, string> current in this.currFashionUpAttr)
		{
			GUI.Label(Slide.OffsetRect(this.guiRes.rects[133], vector, 0f, 0f), current.Key, CommonText.str16rightStyles[16]);
			GUI.DrawTexture(Slide.OffsetRect(this.guiRes.rects[105], vector, 0f, 0f), this.guiRes.images[105]);
			GUI.Label(Slide.OffsetRect(this.guiRes.rects[134], vector, 0f, 0f), current.Value, CommonText.str16leftStyles[0]);
			vector.y += this.guiRes.rects[43].height;
		}
		GUI.EndGroup();
	}
	/// <summary>
	/// If no ModelView exists, the object is only stored. Later preview changes and Close still use
	/// it.
	/// </summary>
	public void SetModel(GameObject model)
	{
		this.player = model;
		if (this.modelView != null)
		{
			this.modelView.SetModel(this.player, 0.5f, 1.5f, 0f);
		}
	}
	/// <summary>
	/// Picks the next-level attributes on tab 1 and the next-star attributes otherwise. It then
	/// resets the attribute area from rects[42] and sets the scroll length to the row count times
	/// the row height. With three 30-unit rows, MaxLength is 90 and the area moves down 30.
	/// </summary>
	private void SetCurrUpAttr()
	{
		if (this.selectFashion == null)
		{
			return;
		}
		if (this.iSelectTab == 1)
		{
			this.currFashionUpAttr = this.selectFashion.strNextLevelAttr;
		}
		else
		{
			this.currFashionUpAttr = this.selectFashion.strNextStarAttr;
		}
		if (this.currFashionUpAttr != null)
		{
			this.attrSlideRect = this.guiRes.rects[42];
			this.attrSlide.MaxLength = (float)this.currFashionUpAttr.Count * this.guiRes.rects[43].height;
			if (this.currFashionUpAttr.Count < 4)
			{
				this.attrSlideRect.y += this.guiRes.rects[43].height;
			}
		}
	}
	/// <summary>
	/// Handles every button action from its numeric code. Nothing happens unless the window has
	/// focus, the input manager's state allows it and the guide manager allows UI events. Every
	/// listed code is below 101, so each one plays the click sound.
	/// </summary>
	public void GUIEvent(int eventType)
	{
		if (!this.gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		if (!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}
		if (eventType < 101)
		{
			Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		}
		switch (eventType)
		{
		case 0:
			Control.guiManager.CloseGUI(this.gdata.id);
			break;
		case 1:
			if (this.iSelectTab != this.iClickTab)
			{
				this.iSelectTab = this.iClickTab;
				this.SetCurrUpAttr();
			}
			break;
		// Selecting a new tile restyles the preview and, for weapons, passes the item's
		// strWeaponFlag to the preview's IdleSwitch. It then reloads the upgrade preview. Clicking
		// the tile that is already selected does nothing.
		case 2:
			if (this.iClickIndex != this.iSelectedIndex)
			{
				this.iSelectedIndex = this.iClickIndex;
				this.selectFashion = this.currShowFashionList[this.iSelectedIndex];
				CharacterDownloader.ModifyCharacterElement(ref this.currElements, this.selectFashion.strModel, this.selectFashion.rimColor, string.Empty);
				CharacterDownloader.ChangeCharacterElement(null, this.player, this.currElements, "all");
				if (this.selectFashion.Type == EFashionType.EWeapon && this.player != null)
				{
					IdleSwitch component = this.player.GetComponent<IdleSwitch>();
					if (component != null)
					{
						component.Init(this.selectFashion.strWeaponFlag);
					}
				}
				this.SetCurrUpAttr();
			}
			break;
		case 3:
		{
			// Weapons allow two to be equipped. The downward loop keeps the highest-index other
			// equipped weapon and clears the rest. If items 0, 2 and 4 are equipped and item 1 is
			// equipped, items 1 and 4 stay on.
			if (this.ShowType == EFashionType.EWeapon)
			{
				int num = -1;
				for (int i = this.currShowFashionList.Count - 1; i >= 0; i--)
				{
					if (i != this.iSelectedIndex)
					{
						if (this.currShowFashionList[i].onStatus && num == -1)
						{
							num = i;
						}
						else
						{
							this.currShowFashionList[i].onStatus = false;
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < this.currShowFashionList.Count; j++)
				{
					if (j != this.iSelectedIndex)
					{
						this.currShowFashionList[j].onStatus = false;
					}
				}
			}
			this.selectFashion.onStatus = true;
			// Applies the item to the player's real elements and the main model, then recomputes
			// the category totals, all-fashion totals and player attributes in that order.
			Control.playerManager.ModifyCharacterElement(this.selectFashion);
			CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");
			if (this.selectFashion.Type == EFashionType.EWeapon && MainGUI.player != null)
			{
				IdleSwitch component2 = MainGUI.player.GetComponent<IdleSwitch>();
				if (component2 != null)
				{
					component2.Init(this.selectFashion.strWeaponFlag);
				}
			}
			FashionManagr.CalcSingleFashionSumAttr(this.selectFashion.Type);
			FashionManagr.SumAllFashionSumAttr();
			Control.playerManager.CalcPlayersAttr();
			this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
			break;
		}
		case 4:
		{
			// The loop runs downward without stopping, so fashion ends up as the lowest-index
			// other equipped item. A null result means only this weapon is equipped, and
			// unequipping is refused.
			Fashion fashion = null;
			for (int k = this.currShowFashionList.Count - 1; k >= 0; k--)
			{
				if (k != this.iSelectedIndex && this.currShowFashionList[k].onStatus)
				{
					fashion = this.currShowFashionList[k];
				}
			}
			if (fashion == null)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, "装备多把武器时才可进行卸下操作!", false, null));
			}
			else
			{
				// If the weapon being removed is the main weapon, the remaining equipped weapon's
				// model is applied to the player first so the main model keeps a weapon.
				if (this.selectFashion == PlayerManager.player.mainWeapon)
				{
					Control.playerManager.ModifyCharacterElement(fashion);
					if (MainGUI.player != null)
					{
						CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");
						IdleSwitch component3 = MainGUI.player.GetComponent<IdleSwitch>();
						if (component3 != null)
						{
							component3.Init(fashion.strWeaponFlag);
						}
					}
				}
				this.selectFashion.onStatus = false;
				PlayerManager.player.UnEquipWeapon(this.selectFashion);
				FashionManagr.CalcSingleFashionSumAttr(this.selectFashion.Type);
				FashionManagr.SumAllFashionSumAttr();
				Control.playerManager.CalcPlayersAttr();
				this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
			}
			break;
		}
		case 40:
			// The checks run in order: unmet limit conditions, the star level cap, then the
			// player's level. Only when all pass are the goods consumed and the level raised.
			if (this.selectFashion == null)
			{
				return;
			}
			if (!this.selectFashion.levelUpLimit.isMeetConditions)
			{
				Control.guiManager.OpenGUI(new ShowDesGUI(S._("升级需求"), this.selectFashion.levelUpLimit.strNotMeetConditions, null));
			}
			else if (this.selectFashion.iLevel >= this.selectFashion.iStarLimitLevel)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("装备等级，不能超过星等限制等级，请移步升星界面"), false, null));
			}
			else if (this.selectFashion.iLevel >= PlayerManager.player.Level)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("装备等级无法超过角色等级"), false, null));
			}
			else
			{
				if (this.selectFashion.levelUpNeed != null)
				{
					this.selectFashion.levelUpNeed.HandleUseGoods();
					// The need's icon is reloaded around the level change with the same true/false
					// pairing used by Init and Close. canLevelUp is then recomputed against the
					// new cost.
					this.selectFashion.levelUpNeed.LoadIcon(true);
				}
				this.selectFashion.iLevel++;
				this.selectFashion.CalcCurrAttr();
				if (this.selectFashion.levelUpNeed != null)
				{
					this.selectFashion.levelUpNeed.LoadIcon(false);
					this.selectFashion.canLevelUp = this.selectFashion.levelUpNeed.Check();
				}
				this.selectFashion.levelUpLimit.Check();
				Control.audioManager.PlaySound("ui/shengjichenggong2", 0f, 0f);
				FashionManagr.CalcSingleFashionSumAttr(this.selectFashion.Type);
				FashionManagr.SumAllFashionSumAttr();
				Control.playerManager.CalcPlayersAttr();
				this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
				RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpEquipment, 1);
				RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentLevel, 1f, (float)this.selectFashion.iLevel);
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升级成功"), false, null));
				// The last step re-checks every fashion's needs, since consuming goods can change
				// what other items can afford.
				FashionManagr.CheckAllFashionNeed();
			}
			break;
		case 41:
			if (this.selectFashion == null)
			{
				return;
			}
			if (!this.selectFashion.starUpLimit.isMeetConditions)
			{
				Control.guiManager.OpenGUI(new ShowDesGUI(S._("升星需求"), this.selectFashion.starUpLimit.strNotMeetConditions, null));
			}
			else
			{
				// Unlike level-up, the star count is raised before the goods are consumed and the
				// attributes recalculated.
				this.selectFashion.iStar++;
				if (this.selectFashion.starUpNeed != null)
				{
					this.selectFashion.starUpNeed.HandleUseGoods();
					this.selectFashion.starUpNeed.LoadIcon(true);
				}
				this.selectFashion.CalcCurrAttr();
				if (this.selectFashion.starUpNeed != null)
				{
					this.selectFashion.starUpNeed.LoadIcon(false);
					this.selectFashion.canStarUp = this.selectFashion.starUpNeed.Check();
				}
				this.selectFashion.starUpLimit.Check();
				Control.audioManager.PlaySound("ui/shengjichenggong2", 0f, 0f);
				FashionManagr.CalcSingleFashionSumAttr(this.selectFashion.Type);
				FashionManagr.SumAllFashionSumAttr();
				Control.playerManager.CalcPlayersAttr();
				this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
				// The model is reapplied after a star change, to the preview and, if the item is
				// equipped, to the player's main model too.
				CharacterDownloader.ModifyCharacterElement(ref this.currElements, this.selectFashion.strModel, this.selectFashion.rimColor, string.Empty);
				CharacterDownloader.ChangeCharacterElement(null, this.player, this.currElements, "all");
				if (this.selectFashion.onStatus)
				{
					Control.playerManager.ModifyCharacterElement(this.selectFashion);
					CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");
				}
				RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentStar, 1f, (float)this.selectFashion.iStar);
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升星成功"), false, null));
				FashionManagr.CheckAllFashionNeed();
			}
			break;
		case 42:
			// selectedUpNeed is set by whichever get-materials or unlock button was clicked last.
			if (this.selectedUpNeed != null)
			{
				this.selectedUpNeed.HandleToGetGoods(this.gdata.id);
			}
			break;
		case 5:
			// If canBuy is false, the buy goods' purchase flow opens instead. Nothing is spent.
			if (this.selectFashion.canBuy)
			{
				this.selectFashion.buyNeed.HandleUseGoods();
				// HandleGetFashion takes the selection by ref, so selectFashion may point to a
				// different object afterwards.
				FashionManagr.HandleGetFashion(ref this.selectFashion, true);
				Control.playerManager.CalcPlayersAttr();
				this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
				FashionManagr.CheckAllFashionNeed();
			}
			else
			{
				this.selectFashion.buyNeed.goods.GotoBuy();
			}
			break;
		case 6:
			this.selectFashion.toGetNeed.HandleUseGoods();
			FashionManagr.HandleGetFashion(ref this.selectFashion, true);
			Control.playerManager.CalcPlayersAttr();
			this.currFashionAttr = FashionManagr.GetFashionAffectAttr(this.ShowType);
			FashionManagr.CheckAllFashionNeed();
			break;
		case 7:
			if (this.clickGoods != null)
			{
				Control.guiManager.OpenGUI(new PropsInfoGUI(this.clickGoods.icon, this.clickGoods.strDes, this.clickGoods.strName, this.clickGoods.bQuality));
			}
			break;
		}
	}
	/// <summary>
	/// Turns both sliders on or off along with focus, so a window without focus ignores drags.
	/// </summary>
	public void SetFoucs(bool ok)
	{
		this.gdata.isFocus = ok;
		this.fashionSlide.Enable = ok;
		this.attrSlide.Enable = ok;
	}
	public int CurrentClickButton()
	{
		return 0;
	}
	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}
	public GuiData GetGUIData()
	{
		return this.gdata;
	}
	public void SetGUIResourceList()
	{
	}
	/// <summary>
	/// Called when props change. It re-checks the needs of each item in the list so upgrade and
	/// unlock markers follow the current inventory.
	/// </summary>
	public void PropModifyEvent()
	{
		if (this.currShowFashionList != null)
		{
			for (int i = 0; i < this.currShowFashionList.Count; i++)
			{
				this.currShowFashionList[i].CheckNeed();
			}
		}
	}
}
