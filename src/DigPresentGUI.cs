/*
 * Init builds the layout, grants the goods and loads the icon, Open only turns on visibility, Draw
 * paints the window inside a group at the layout's origin, and either button sends event 0 so the
 * GUI manager closes the window by id. Close then frees the layout and the icon.
 */
using UnityEngine;

/// <summary>
/// Pop-up for the gift that comes with ten digs: the gift is granted when the window is built and
/// shown until the player confirms.
/// Layout "DigPresentGUI": rect/image 2 background, 17 title, 5 item icon, 37 name, 21 count, 3
/// confirm button, 87 close.
/// </summary>
public class DigPresentGUI : IGUI
{
	private GUIResource guiRes;
	private GuiData gdata;
	private Goods present;

	public DigPresentGUI(Goods present)
	{
		this.present = present;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_DigPresentGUI;
		guiRes = new GUIResource("DigPresentGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		// Window draws present.icon, so it must be loaded here; Close releases it with
		// LoadIcon(true).
		present.LoadIcon(false);
		Props[] costProp = null;
		// The grant runs in Init rather than Open, once for each Init call.
		present.HandleGetGoods(ref costProp);
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		// Close leaves gdata null, so Draw, which checks for null, stops painting after it.
		gdata = null;
		present.LoadIcon(true);
	}

	public void Action()
	{
	}

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}

	private void Window(int windowID)
	{
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
		GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
		GUI.Label(guiRes.rects[17], S._("十连挖赠送"), CommonText.str24middleStyles[0]);
		GUI.DrawTexture(guiRes.rects[5], CommonTexture2.PropsColorBGSquare[present.bQuality]);
		GUI.DrawTexture(guiRes.rects[5], present.icon);
		GUI.Label(guiRes.rects[37], present.strName, CommonText.str16middleStyles[present.bQuality]);
		GUI.Label(guiRes.rects[21], present.NeedCount.ToString(), CommonText.str16middleStyles[0]);
		// The confirm and close buttons do the same thing: both send event 0.
		if (GUI.Button(guiRes.rects[3], S._("确定"), CommonStyle.greenSquareBtnStyle) ||
			GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
		}
	}

	public void GUIEvent(int eventType)
	{
		// Clicks are ignored until SetFoucs(true) has run, while input is blocked, or while the
		// guide forbids UI events.
		if (!gdata.isFocus || !Control.inputManager.GetState() || !Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		if (eventType == 0)
		{
			Control.guiManager.CloseGUI(gdata.id);
		}
	}

	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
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
		return gdata;
	}

	public void SetGUIResourceList()
	{
	}
}
