using UnityEngine;

/// <summary>
/// The screen fade, added by SceneManager to the Control object. The "FadeIn" message starts from
/// black and clears the screen over FADE_TIME seconds; "FadeOut" darkens it to black, where it
/// stays. DrawAlpha dims a rect with the black fadeOutTexture; a negative alpha means the default
/// dim of DIM_ALPHA.
/// </summary>
public class FadeInOut : MonoBehaviour
{
	public const float FADE_TIME = 1.0f;
	public const float DIM_ALPHA = 0.5f;

	public static Texture fadeOutTexture;

	private float fAlpha = 0.0f;
	private float fDirection = 0.0f;

	void Awake()
	{
		if (fadeOutTexture == null)
		{
			Texture2D tex = new Texture2D(1, 1);
			tex.SetPixel(0, 0, Color.black);
			tex.Apply();
			tex.name = "fadeOutTexture";
			fadeOutTexture = tex;
		}
	}

	void FadeIn()
	{
		fAlpha = 1.0f;
		fDirection = -1.0f;
	}

	void FadeOut()
	{
		fDirection = 1.0f;
	}

	void Update()
	{
		if (fDirection != 0.0f)
		{
			fAlpha = Mathf.Clamp01(fAlpha + fDirection * Time.deltaTime / FADE_TIME);
			if (fAlpha <= 0.0f || fAlpha >= 1.0f)
			{
				fDirection = 0.0f;
			}
		}
	}

	void OnGUI()
	{
		if (fAlpha > 0.0f && Event.current.type == EventType.Repaint)
		{
			GUI.depth = -1000;
			GUI.matrix = GUIManager.gui_matrix;
			DrawAlpha(new Rect(0, 0, Screen.width, Screen.height), fAlpha);
		}
	}

	public static void DrawAlpha(Rect rect, float alpha = -1.0f)
	{
		if (fadeOutTexture == null)
		{
			return;
		}
		Color backup = GUI.color;
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha < 0.0f ? DIM_ALPHA : alpha);
		GUI.DrawTexture(rect, fadeOutTexture);
		GUI.color = backup;
	}
}
