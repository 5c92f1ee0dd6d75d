using UnityEngine;

/// <summary>
/// Strengthening hub (强化总界面): the player's model with the ways to grow stronger. Weapon,
/// clothes, headwear and skills open their screens on top; pets open as a panel inside the hub
/// (petGUI), which takes the pet models that ModelViewSync hands to this screen.
/// Layout "ActivityMainGUI": rect/image 1 background, 42 model view, 3 weapon, 4 clothes,
/// 5 headwear, 6 skills, 7 pets (rect and image each), 41 back from the pet panel, 87 close.
/// </summary>
public class ActivityMainGUI : IGUI, IPropModify
{
	public PetGUI petGUI;

	private GUIResource guiRes;
	private GuiData gdata;
	private ModelView modelView;
	private GameObject model;

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_ActivityMainGUI;
		guiRes = new GUIResource("ActivityMainGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		modelView = new ModelView(guiRes.rects[42], null, 0.5f, 1.5f, ViewMode.RenderBufferMode, 0.7f, 512, 512);
		// The model comes back through ModelViewSync, which calls SetModel for this GUI id.
		ModelViewSync sync = new ModelViewSync();
		sync.strName = PlayerManager.player.strName;
		sync.strModelName = PlayerManager.player.strBaseModel;
		sync.elements = PlayerManager.player.elements;
		sync.iInGUI = gdata.id;
		sync.fSize = 1.35f;
		Control.assetManager.SetActorBornAsset(sync);
	}

	public void SetModel(GameObject character)
	{
		model = character;
		modelView.SetModel(model, 0.5f, 1.5f);
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		ClosePetGUI();
		modelView.Free();
		if (model != null)
		{
			Object.Destroy(model);
		}
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
	}

	private void ClosePetGUI()
	{
		if (petGUI != null)
		{
			petGUI.Close();
			petGUI = null;
		}
	}

	public void Action()
	{
		if (gdata == null || !gdata.isFocus)
		{
			return;
		}
		modelView.Update();
		if (petGUI != null)
		{
			petGUI.Action();
		}
	}

	public void Draw()
	{
		if (gdata == null || !gdata.isShow)
		{
			return;
		}
		GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
		Window(gdata.id);
		GUI.EndGroup();
		if (petGUI != null)
		{
			petGUI.Draw();
			if (GUI.Button(guiRes.rects[41], string.Empty, CommonStyle.returnBtnStyle))
			{
				GUIEvent(6);
			}
		}
	}

	private void Window(int windowID)
	{
		GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
		if (modelView.RenderTarget != null)
		{
			GUI.DrawTexture(guiRes.rects[42], modelView.RenderTarget);
		}
		// Buttons 3 to 7 send events 1 to 5.
		for (int i = 3; i <= 7; i++)
		{
			GUI.DrawTexture(guiRes.rects[i], guiRes.images[i]);
			if (petGUI == null && GUI.Button(guiRes.rects[i], string.Empty, GUIStyle.none))
			{
				GUIEvent(i - 2);
			}
		}
		if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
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
			Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EWeapon));
			break;
		case 2:
			Control.guiManager.OpenGUI(new FashionGUI(EFashionType.ECloth));
			break;
		case 3:
			Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EHead));
			break;
		case 4:
			Control.guiManager.OpenGUI(new SkillGUI());
			break;
		case 5:
			petGUI = new PetGUI(true);
			petGUI.Init();
			petGUI.Open();
			petGUI.SetFoucs(true);
			break;
		case 6:
			ClosePetGUI();
			break;
		}
	}

	public void PropModifyEvent()
	{
		if (petGUI != null)
		{
			petGUI.PropModifyEvent();
		}
	}

	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
		if (petGUI != null)
		{
			petGUI.SetFoucs(ok);
		}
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
