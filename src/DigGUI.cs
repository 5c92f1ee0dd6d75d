using UnityEngine;

/// <summary>
/// Treasure dig hub (挖宝): one dig or ten digs through DigManager, free while the free digs last,
/// and the gift that comes with the next ten digs. Results open OneDigAwardGUI / TenDigAwardGUI
/// on top.
/// Layout "DigGUI": rect/image 2 background, 17 title, 3 and 4 the one and ten dig pictures
/// (DigManager.strOneDigTex / strTenDigTex), 5 gift icon, 6 gift text, 11/12 dig buttons, 13/14
/// ingot icons (image 13), 15/16 prices, 18 ten-dig badge (image 18), 19/20 button labels, 87
/// close.
/// </summary>
public class DigGUI : IGUI
{
	private GUIResource guiRes;
	private GuiData gdata;
	private Texture2D oneDigTex;
	private Texture2D tenDigTex;
	private Goods present;

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_DigGUI;
		gdata.isDrawEconomic = true;
		guiRes = new GUIResource("DigGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		oneDigTex = Resource.GetIcon(DigManager.strOneDigTex);
		tenDigTex = Resource.GetIcon(DigManager.strTenDigTex);
		ModifyTenDigPresent();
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
		gdata = null;
		Resource.FreeIcon(DigManager.strOneDigTex);
		Resource.FreeIcon(DigManager.strTenDigTex);
		if (present != null)
		{
			present.LoadIcon(true);
		}
	}

	/// <summary>
	/// Shows the gift of the next ten digs; DigManager calls it when the ten-dig count changes.
	/// </summary>
	public void ModifyTenDigPresent()
	{
		if (present != null)
		{
			present.LoadIcon(true);
		}
		present = DigManager.GetTenDigPresent();
		if (present != null)
		{
			present.LoadIcon(false);
		}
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
		if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
			return;
		}
		GUI.DrawTexture(guiRes.rects[3], oneDigTex);
		GUI.DrawTexture(guiRes.rects[4], tenDigTex);
		if (present != null)
		{
			GUI.DrawTexture(guiRes.rects[5], CommonTexture2.PropsColorBGSquare[present.bQuality]);
			GUI.DrawTexture(guiRes.rects[5], present.icon);
			GUI.Label(guiRes.rects[6], string.Format(S._("本次十连挖赠送：{0} x{1}"), present.strName, present.NeedCount),
				CommonText.str18leftStyles[(int)TextStyle.yellow_20]);
		}
		DrawDigButton(DigManager.iOneDigTime < DigManager.iFreeOneDigTime, DigManager.iOneDigPrice, 11, 13, 15, 1,
			CommonStyle.orangeSquareBtnStyle);
		DrawDigButton(DigManager.iTenDigTime < DigManager.iFreeTenDigTime, DigManager.iTenDigPrice, 12, 14, 16, 2,
			CommonStyle.bigGreenSquareBtnStyle);
		GUI.Label(guiRes.rects[19], S._("挖宝一次"), CommonText.str24middleStyles[0]);
		GUI.Label(guiRes.rects[20], S._("挖宝十次"), CommonText.str24middleStyles[0]);
	}

	/// <summary>
	/// A dig button reads "免费" while free digs remain, else shows its ingot price.
	/// </summary>
	private void DrawDigButton(bool free, int price, int btnRect, int iconRect, int priceRect, int eventType, GUIStyle style)
	{
		if (GUI.Button(guiRes.rects[btnRect], free ? S._("免费") : string.Empty, style))
		{
			GUIEvent(eventType);
		}
		if (!free)
		{
			GUI.DrawTexture(guiRes.rects[iconRect], guiRes.images[13]);
			GUI.Label(guiRes.rects[priceRect], price.ToString(), CommonText.str30rightStyles[0]);
			if (eventType == 2)
			{
				GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
			}
		}
	}

	public void GUIEvent(int eventType)
	{
		if (!gdata.isFocus || !Control.inputManager.GetState() || !Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		switch (eventType)
		{
		case 0:
			Control.guiManager.CloseGUI(gdata.id);
			break;
		case 1:
			DigManager.OneDig();
			break;
		case 2:
			DigManager.TenDig();
			break;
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
