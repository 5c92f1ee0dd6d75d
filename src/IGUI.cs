/*
 * Contract for pop-up GUIs: Init, Open, per-frame Action and Draw, Close, plus focus, event, hint
 * and resource hooks.
 */
using UnityEngine;

public interface IGUI
{
    void Init();

    void Open();

    void Close();

    void Action();

    void Draw();

    int CurrentClickButton();

    void DrawHintBox(Rect targetposition, bool showme, HintType type);

    GuiData GetGUIData();

    void GUIEvent(int eventType);

    void SetFoucs(bool ok);

    void SetGUIResourceList();
}
