/*
 * Static immediate-mode GUI drawing helpers meant to be called during OnGUI: rotated, scaled and
 * sprite-sheet textures, a pulsing alpha, gray textures, outlined text, digit textures, progress
 * bars and a queue of icons that fly from one rect to another. Several helpers return at once
 * unless the current event is a repaint, and those that change GUI.matrix save and restore it
 * around their draw. Shared state is the digit buffer, the angle advanced by
 * UpdateRotateAroundTime, and the fly-icon list. AddIconReadyToFly fills that list, DrawFlyIcon
 * animates and prunes it on each call, and FreeFlyIconAndString empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Graphics
{
	/// <summary>
	/// Animation state of one queued icon. rectS is the start, rectNow the rect drawn each frame
	/// and rectT the target. The speed fields are per-second changes of rectNow's position and
	/// size, and the two arrived flags are set per axis.
	/// </summary>
	public class FlyIcon
	{
		public Texture2D texIcon;
		public string strIcon;
		public Rect rectS;
		public Rect rectNow;
		public Rect rectT;
		public float fWaitTime;
		public bool isMoving;
		public float fArriveWaitTime;

		public float fScaleBigSize;

		public float fSpeedX;
		public float fSpeedY;
		public bool isXarrived;
		public bool isYarrived;
		
		public float fScaleSpeedWidth;
		public float fScaleSpeedHeight;
	}

	static Material gray_texture_material = new Material(Shader.Find("TalraLia/UI Effect/Gray"));

	/// <summary>
	/// Scratch buffer of decimal digits, least significant first, shared by DrawBattleNumber and
	/// DrawNumber. Ten slots fit every digit of int.MaxValue.
	/// </summary>
	static int[] number = new int[10];

	static Material material = new Material(Shader.Find("TalraLia/UI Effect/Alpha Blended"));

	static List<FlyIcon> lFlyIcons;
	
	public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
	{
		UnityEngine.Graphics.DrawTexture(screenRect, texture, mat);
	}

	public static void DrawBGImage()
	{
		// Login resources are loaded on first use; images[2] is then stretched over the whole
		// screen.
		if (Resource.loginRes == null)
		{
			Resource.LoadLoginRes();
		}
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resource.loginRes.images[2]);
	}

	public static void DrawLogoImage()
	{
		// The highlight material is built once and cached on Resource. Each call moves _LightPos
		// by half of Time.time, so the light sweeps across the logo over time. The DX channel
		// draws entry 5 and every other channel draws entry 3.
		if (Resource.logoEffectMat == null)
		{
			Resource.logoEffectMat = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
			Resource.logoEffectMat.SetFloat("_LightWidth", 0.5f);
			Resource.logoEffectMat.SetFloat("_LightPower", 1.5f);
			Resource.logoEffectMat.SetFloat("_LightAngel", -30.2f);
		}
		if (Resource.loginRes == null)
		{
			Resource.LoadLoginRes();
		}
		Resource.logoEffectMat.SetFloat("_LightPos", Time.time * 0.5f);
		if (Config.CHANNEL_ID == Config.CHANNEL_DX)
		{
			UnityEngine.Graphics.DrawTexture(Resource.loginRes.rects[5], Resource.loginRes.images[5], Resource.logoEffectMat);
		}
		else
		{
			UnityEngine.Graphics.DrawTexture(Resource.loginRes.rects[3], Resource.loginRes.images[3], Resource.logoEffectMat);
		}
	}

	public static void DrawRotateTexture(Rect screenRect, float angle, Texture texture)
	{
		if (Event.current.type != EventType.repaint)
		{
			return;
		}

		// The matrix is reset to identity so RotateAroundPivot yields a pure rotation about the
		// rect centre. That rotation is then applied inside the saved matrix, so it works in the
		// current GUI scaling, and the saved matrix is restored afterwards.
		Matrix4x4 svMat = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		GUIUtility.RotateAroundPivot(angle, screenRect.center);
		GUI.matrix = svMat * GUI.matrix;
		GUI.DrawTexture(screenRect, texture);
		GUI.matrix = svMat;
	}

	public static void DrawScaleTexture(Rect screenRect, Vector2 pivot, Vector2 scale, Texture texture)
	{
		if (Event.current.type != EventType.repaint)
		{
			return;
		}

		// Works like DrawRotateTexture, but scales about pivot, which is given in the same GUI
		// coordinates as screenRect.
		Matrix4x4 svMat = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		GUIUtility.ScaleAroundPivot(scale, pivot);
		GUI.matrix = svMat * GUI.matrix;
		GUI.DrawTexture(screenRect, texture);
		GUI.matrix = svMat;
	}
	
	//按矩形大小，整体等比例缩放
	public static void DrawScaleTexture(Rect screenRect, Vector2 scale, Texture texture)
	{
		// The centre stays fixed. For example, rect (100,100,50,50) with scale (2,2) becomes width
		// 100 and x 100 - 25 = 75, and is drawn as (75,75,100,100). There is no repaint check and
		// no matrix change.
		float width = screenRect.width * scale.x;
		float height = screenRect.height * scale.y;
		screenRect.x -= ( width - screenRect.width ) * 0.5f;
		screenRect.y -= ( height - screenRect.height ) * 0.5f;
		screenRect.width = width;
		screenRect.height = height;
		GUI.DrawTexture(screenRect, texture );
	}

	//加载场景时绘制进度条
	public static void DrawLoadingSceneBar(float now_value, float max_value)
	{
		// now_value is clamped to max_value. The fill is drawn by shrinking the group rect to the
		// fraction done and drawing the full-width image at the group origin, so the image is
		// clipped rather than squeezed.
		if (now_value > max_value)
		{
			now_value = max_value;
		}

		GUI.DrawTexture(Resource.tipsRes.rects[2], Resource.tipsRes.images[2]);

		Rect temp = Resource.tipsRes.rects[1];

		//进度条
		Rect temp2 = Resource.tipsRes.rects[1];
		temp2.x = 0; temp2.y = 0;

		temp.width *= (now_value / max_value);
		GUI.BeginGroup(temp);
		GUI.DrawTexture(temp2, Resource.tipsRes.images[1]);
		GUI.EndGroup();

		// The marker sits at the end of the fill, moved back by 0.6 of its width. It plays a
		// one-row, three-column sheet that advances one frame per whole second of Time.time.
		temp.x = temp.x + temp.width - Resource.tipsRes.rects[3].width * 0.6f; temp.y = Resource.tipsRes.rects[3].y;
		temp.width = Resource.tipsRes.rects[3].width; temp.height = Resource.tipsRes.rects[3].height;
		Graphics.DrawFrameTexture(temp, Resource.tipsRes.images[3], 1, 3, (int)Time.time);
	}

	//绘制带边框的矩形
	public static void DrawTextureWithPixBorder(Rect rect, Texture2D tex, int iPix = 10)
	{
		// borderStyle is shared and is mutated on each call. The border only ever shrinks with
		// Utils.scaleX: 10 pixels at a scale of 0.75 becomes 7. It never grows above iPix. The
		// empty label draws just the bordered background.
		CommonStyle.borderStyle.normal.background = tex;

		int iP = iPix;
		if (Utils.scaleX < 1)
		{
			iP = (int)(iP * Utils.scaleX);
		}
		
		CommonStyle.borderStyle.border = new RectOffset(iP, iP, iP, iP);
		GUI.Label(rect, string.Empty, CommonStyle.borderStyle);
	}

	//加载静态资源时绘制进度条
	public static void DrawLoadingResBar(float now_value, float max_value)
	{
		// Same clipped fill as the scene bar, using rects 6 and 7, and without a moving marker.
		if (now_value > max_value)
		{
			now_value = max_value;
		}
		GUI.DrawTexture(Resource.tipsRes.rects[6], Resource.tipsRes.images[2]);
		Rect temp = Resource.tipsRes.rects[7];
		Rect temp2 = Resource.tipsRes.rects[7];
		temp2.x = temp2.y = 0;
		temp.width *= (now_value / max_value);
		GUI.BeginGroup(temp);
		GUI.DrawTexture(temp2, Resource.tipsRes.images[1]);
		GUI.EndGroup();
	}
	public static void DrawBlackSideString(float y, float h, string info)//绘制带黑色边框的字符串
	{
		// Style 8 is drawn four times at one-pixel offsets to form the outline, then style 0 is
		// drawn on top. Each label spans the full screen width, so horizontal placement comes from
		// the style.
		GUI.Label(new Rect(1, y, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(-1, y, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0, y - 1, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0, y + 1, Screen.width, h), info, CommonText.str30middleStyles[8]);
		GUI.Label(new Rect(0, y, Screen.width, h), info, CommonText.str30middleStyles[0]);

	}
	public static void DrawGrayTexture(Rect rect, Texture texture)
	{
		// A null or destroyed texture draws nothing.
		if (!texture)
		{
			return;
		}
		UnityEngine.Graphics.DrawTexture(rect, texture, gray_texture_material);
	}

	static float fRotateAroundTime = 0f;

	public static void UpdateRotateAroundTime()
	{
		// The angle advances 75 degrees per second and is meant to be called once per frame. At
		// 360 it snaps to 0, so any overshoot past 360 is dropped.
		fRotateAroundTime += Time.deltaTime * 75;
		if (fRotateAroundTime >= 360f)
		{
			fRotateAroundTime = 0f;
		}
	}

	public static void DrawRotateAroundTexture(Rect rect, Texture2D tex)
	{
		// The rotation is added on top of the current GUI.matrix and is not reset to identity
		// first. Unlike DrawRotateTexture, this also runs outside repaint.
		Vector2 pivot = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
		Matrix4x4 matBak = GUI.matrix;
		GUIUtility.RotateAroundPivot(fRotateAroundTime, pivot);
		GUI.DrawTexture(rect, tex);
		GUI.matrix = matBak;
	}

	//绘制带边框的矩形
	public static void DrawTexture10PixBorder(Rect rect, Texture2D tex, int iPix = 10)
	{
		// Same as DrawTextureWithPixBorder, but the border is never scaled down.
		CommonStyle.borderStyle.normal.background = tex;

		int iP = iPix;

		CommonStyle.borderStyle.border = new RectOffset(iP, iP, iP, iP);
		GUI.Label(rect, string.Empty, CommonStyle.borderStyle);
	}

	public static void DrawName(string name, Rect rect, Color c, GUIStyle s1, GUIStyle s2)
	{
		// The label is drawn with s2 under tint c at GUI depth 9000; both the colour and the depth
		// are restored afterwards.
		int iDepth = GUI.depth;
		GUI.depth = 9000;
		Color svColor = GUI.color;
		GUI.color = c;
		GUI.Label(new Rect(rect.x, rect.y, rect.width, rect.height), name, s2);
		GUI.color = svColor;
		GUI.depth = iDepth;
	}

	public static void DrawStrokeTxt(Rect rect, string txt, GUIStyle s1, GUIStyle s2)
	{
		// s1 is drawn at four one-pixel offsets to form the stroke, and s2 is drawn last at rect
		// on top.
		GUI.Label(new Rect(rect.x + 1, rect.y, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x - 1, rect.y, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x, rect.y - 1, rect.width, rect.height), txt, s1);
		GUI.Label(new Rect(rect.x, rect.y + 1, rect.width, rect.height), txt, s1);
		GUI.Label(rect, txt, s2);
	}

	const float _2PI = 2*Mathf.PI;
	public static void DrawShockTexture(Rect screenRect, Texture texture, float interval = 1.5f, float range = 10)
	{
		if (!texture || Event.current.type != EventType.repaint)
		{
			return;
		}

		int key = 1;
		if (interval > 0)
		{
			// (int) truncates toward zero. Sin + 0.5 becomes 1 only when the sine is at least 0.5,
			// which gives key 1; otherwise key is 0. That is about a third of each period, so with
			// the default 1.5 s interval it shakes for roughly 0.5 s. An interval of 0 or less
			// shakes all the time.
			key = ((int)(Mathf.Sin(Time.time / interval * _2PI) + 0.5f) + 1) / 2;
		}

		if (key != 0)
		{
			// The texture shakes by up to plus or minus range degrees.
			DrawRotateTexture(screenRect, Mathf.Sin(Time.time * 60) * range, texture);
		}
		else
		{
			GUI.DrawTexture(screenRect, texture);
		}
	}
	public static void DrawBattleNumber(int value, float size, float x, float y, float width, float height, Texture2D[] tex)//绘制中间红色的字符串
	{
		if (tex == null)
		{
			return;
		}
		int temp = Mathf.Abs(value);
		int length = 0;
		int temp2 = temp;
		if (temp >= 10)
		{
			// Tracing 305: the digits 5, 0 and 3 are stored in number[0..2], and length ends at 3.
			// Values below 10 skip the loop, because the loop would record no digit for 0.
			while (temp != 0)
			{
				temp2 = temp2 % 10;
				temp = temp / 10;
				number[length] = temp2;
				temp2 = temp;
				length++;
			}
		}
		else
		{
			number[0] = temp;
			length++;
		}

		if (value >= 0)
		{
			float _width = width * size;
			float _height = height * size;
			// The ones digit lands at x and the number grows leftwards, so it is right-aligned at
			// x. Negative values draw nothing.
			float _x = x - (length - 1) * _width;
			for (int i = length - 1; i >= 0; i--)
			{
				GUI.DrawTexture(new Rect(_x, y, _width, _height), tex[number[i]]);
				_x += _width;
			}
		}
	}


	public static void DrawNumber(int value, float x, float y, float type, Texture2D[] tex)//绘制中间红色的字符串
	{
		if (tex == null)
		{
			return;
		}
		int temp = Mathf.Abs(value);
		int length = 0;
		int temp2 = temp;
		if (temp >= 10)
		{
			while (temp != 0)
			{
				temp2 = temp2 % 10;
				temp = temp / 10;
				number[length] = temp2;
				temp2 = temp;
				length++;
			}
		}
		else
		{
			number[0] = temp;
			length++;
		}

		if (value >= 0)
		{
			float _width = tex[0].width * type * Utils.scaleX;
			float _height = tex[0].height * type * Utils.scaleY;
			// The digits are centred on x. Their size comes from tex[0] times type and the current
			// screen scale.
			float _x = x - (length) * _width / 2;
			for (int i = length - 1; i >= 0; i--)
			{
				GUI.DrawTexture(new Rect(_x, y, _width, _height), tex[number[i]]);
				_x += _width;
			}
		}
		else
		{
			// A negative value draws one texture, tex[9 + |value|] (for example -1 uses tex[10]),
			// sized without the type factor.
			float _width = tex[9 + Mathf.Abs(value)].width * Utils.scaleX;
			float _height = tex[9 + Mathf.Abs(value)].height * Utils.scaleY;
			float _x = x - (length) * _width / 2;
			GUI.DrawTexture(new Rect(_x, y, _width, _height), tex[9 + Mathf.Abs(value)]);
		}
	}

	//绘制字符串 （任务说明 过长）
	public static void DrawStrings(int x, int y, int width, int height, int size, string[] content, GUIStyle style)
	{
		// content holds one token per drawn piece. A marker token (@ # $ % ^ & * ~) is never
		// drawn: it sets a colour and toggles isZhuntai. Plain tokens revert to colour 0 only
		// outside a marked span. For a, @, b, c, @, d, the tokens b and c use colour 1 and a and d
		// use colour 0.
		bool isColor = false;
		bool isZhuntai = false;
		int temp_x = x; int temp_y = y;
		int temp_size = size;

		if (content != null)
		{
			for (int i = 0; i < content.Length; i++)
			{
				if (content[i] == "@")
				{
					style.normal.textColor = CommonText.textColors[1];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "#")
				{
					style.normal.textColor = CommonText.textColors[2];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "$")
				{
					style.normal.textColor = CommonText.textColors[3];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "%")
				{
					style.normal.textColor = CommonText.textColors[4];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "^")
				{
					style.normal.textColor = CommonText.textColors[5];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "&")
				{
					style.normal.textColor = CommonText.textColors[6];
					isColor = true;
					isZhuntai = !isZhuntai;
				} else if (content[i] == "*")
				{
					style.normal.textColor = CommonText.textColors[7];
					isColor = true;
					isZhuntai = !isZhuntai;
				}
				else if (content[i] == "~")
				{
					style.normal.textColor = Color.black;
					isColor = true;
					isZhuntai = !isZhuntai;
				}
				else
				{
					isColor = false;
					if (!isZhuntai)
					{
						style.normal.textColor = CommonText.textColors[0];
					}
				}
				if (!isColor)
				{
					GUI.Label(new Rect(temp_x, temp_y, width, height), content[i], style);
					temp_x += temp_size;
					// Each drawn token advances x by size. When the next token would pass x +
					// width - size, drawing wraps to a new line size + 2 lower.
					if (temp_x > (x + width - temp_size))
					{
						temp_x = x;
						temp_y += (temp_size + 2);
					}
				}
			}
			// Resets the caller's style colour, since the loop mutates it.
			style.normal.textColor = CommonText.textColors[0];
		}
	}

	//绘制经验条
	public static void DrawProcessingBar(float now_value, float max_value, GUIResource guiRes)
	{
		// Works like the loading bars, but the marker image is centred on the fill end by moving
		// it back half its width, and it is not animated.
		if (now_value > max_value)
		{
			now_value = max_value;
		}
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);

		Rect temp = guiRes.rects[1];
		temp.width *= (now_value / max_value);
		GUI.BeginGroup(temp);
		// Like the loading bars, the full-width fill image is drawn at the group's origin.
		GUI.DrawTexture(new Rect(0, 0, guiRes.rects[1].width, guiRes.rects[1].height), guiRes.images[1]);
		GUI.EndGroup();

		temp.x = temp.x + temp.width - guiRes.rects[3].width * 0.5f; temp.y = guiRes.rects[3].y;
		temp.width = guiRes.rects[3].width; temp.height = guiRes.rects[3].height;
		GUI.DrawTexture(temp, guiRes.images[3]);
	}

	//闪光效果
	public static void DrawFlashTexture(Rect rect, Texture texture)
	{
		if (texture == null || Event.current.type != EventType.repaint)
		{
			return;
		}
		// The alpha swings between 0.6 and 1.4: sin + 1 runs from 0 to 2, times 0.4, plus 0.6. One
		// cycle takes about 0.9 s. The material is shared, so the tint is set just before each
		// draw.
		float scale = 0.6f + (Mathf.Sin(Time.time * 7.0f) + 1.0f) * (1.4f - 0.6f) / 2.0f;
		material.SetColor("_TintColor", new Color(1, 1, 1, scale));
		UnityEngine.Graphics.DrawTexture(rect, texture, material);
	}

	//清空字符+图片
	public static void FreeFlyIconAndString()
	{
		if (lFlyIcons != null)
		{
			for (int i = 0; i < lFlyIcons.Count; i++)
			{
				// Entries with no texture are skipped. Named icons go back through
				// Resource.FreeIcon and the rest through Resources.UnloadAsset. Because the list
				// is then set to null, the next AddIconReadyToFly creates a fresh one.
				if (lFlyIcons[i] == null || lFlyIcons[i].texIcon == null)
				{
					continue;
				}
				if (lFlyIcons[i].strIcon != null)
				{
					Resource.FreeIcon(lFlyIcons[i].strIcon);
					lFlyIcons[i].texIcon = null;
				}
				else
				{
					Resources.UnloadAsset(lFlyIcons[i].texIcon);
				}
			}
			lFlyIcons.Clear();
			lFlyIcons = null;
		}
	}

	//绘制可动播放动画
	public static void DrawFrameTexture(Rect screenRect, Texture texture, int row, int col, int frame, Material mat = null)
	{
		if (!texture || Event.current.type != EventType.repaint)
		{
			return;
		}

		int num = row * col;
		// Frames wrap around row * col. In a 3x3 sheet, frame 4 reads column 1 and row 1, giving a
		// UV origin of (1/3, 1/3). Frame 0 reads y = 2/3, which is the top row, because UV y
		// starts at the bottom. A single-row sheet always uses y = 0.
		frame %= num;

		float offsetY = 1f / row;
		float offsetX = 1f / col;
		Rect rect = new Rect(offsetX * (frame % col), (row > 1) ? offsetY * (row - frame / row - 1) : 0, offsetX, offsetY);
		UnityEngine.Graphics.DrawTexture(screenRect, texture, rect, 0, 0, 0, 0, mat);
	}

	public static void AddIconReadyToFly(Rect rectS, Rect rectT, string strIcon, Texture2D icon = null, float fWaitTime = 0.5f, float fFlyTime = 0.7f, float fArriveWaitTime = 0f, float fScaleBigSize = 1.3f)
	{
		// A name alone is enough, because the texture is then fetched with Resource.GetIcon.
		if (icon == null && strIcon == null)
		{
			return;
		}
		if (icon == null)
		{
			icon = Resource.GetIcon(strIcon);
		}

		if (lFlyIcons == null)
		{
			lFlyIcons = new List<FlyIcon>();
		}

		FlyIcon flyIcon = new FlyIcon();
		flyIcon.texIcon = icon;
		flyIcon.strIcon = strIcon;
		flyIcon.rectS = rectS;
		flyIcon.fScaleBigSize = fScaleBigSize;
		// The icon starts enlarged about rectS's centre: (0,0,100,100) at 1.3 becomes
		// (-15,-15,130,130).
		flyIcon.rectNow = new Rect(rectS.x - rectS.width * (flyIcon.fScaleBigSize - 1) * 0.5f, rectS.y - rectS.height * (flyIcon.fScaleBigSize - 1) * 0.5f, rectS.width * flyIcon.fScaleBigSize, rectS.height * flyIcon.fScaleBigSize);
		flyIcon.rectT = rectT;
		// Waits are doubled and speeds halved, so the defaults wait 1 s and fly for about 1.4 s.
		flyIcon.fWaitTime = fWaitTime * 2;
		flyIcon.fArriveWaitTime = fArriveWaitTime * 2;
		flyIcon.fSpeedX = (flyIcon.rectT.x - flyIcon.rectNow.x) / fFlyTime * 0.5f;
		flyIcon.fSpeedY = (flyIcon.rectT.y - flyIcon.rectNow.y) / fFlyTime * 0.5f;
		flyIcon.fScaleSpeedWidth = (flyIcon.rectT.width - flyIcon.rectNow.width) / fFlyTime * 0.5f;
		flyIcon.fScaleSpeedHeight = (flyIcon.rectT.height - flyIcon.rectNow.height) / fFlyTime * 0.5f;

		lFlyIcons.Add(flyIcon);
	}

	public static void DrawFlyIcon()
	{
		if (lFlyIcons == null || lFlyIcons.Count == 0)
		{
			return;
		}
		for (int i = 0; i < lFlyIcons.Count; i++)
		{
			// An icon is updated and drawn only while the one before it is moving. Queued icons
			// therefore start one after another, and an arrived icon holds back the rest until it
			// is removed.
			if (i > 0 && !lFlyIcons[i - 1].isMoving)
			{
				continue;
			}
			// The wait flips to moving once fWaitTime is no longer above zero, unless the icon has
			// already arrived.
			if (lFlyIcons[i].fWaitTime > 0)
			{
				lFlyIcons[i].fWaitTime -= Time.deltaTime;
			}
			else if (!lFlyIcons[i].isMoving && !(lFlyIcons[i].isXarrived && lFlyIcons[i].isYarrived))
			{
				lFlyIcons[i].fWaitTime = 0;
				lFlyIcons[i].isMoving = true;
			}
			if (lFlyIcons[i].isMoving)
			{
				if (!lFlyIcons[i].isXarrived)
				{
					lFlyIcons[i].rectNow.x += Time.deltaTime * lFlyIcons[i].fSpeedX;
					if (lFlyIcons[i].fSpeedX > 0)
					{
						// Each axis counts as arrived within 2 scaled pixels of the target; a zero
						// speed snaps to the target at once.
						if (lFlyIcons[i].rectT.x - lFlyIcons[i].rectNow.x <= 2 * Utils.scaleX)
						{
							lFlyIcons[i].isXarrived = true;
						}
					}
					else if (lFlyIcons[i].fSpeedX < 0)
					{
						if (lFlyIcons[i].rectT.x - lFlyIcons[i].rectNow.x >= -2 * Utils.scaleX)
						{
							lFlyIcons[i].isXarrived = true;
						}
					}
					else
					{
						lFlyIcons[i].rectNow.x = lFlyIcons[i].rectT.x;
						lFlyIcons[i].isXarrived = true;
					}
				}
				if (!lFlyIcons[i].isYarrived)
				{
					lFlyIcons[i].rectNow.y += Time.deltaTime * lFlyIcons[i].fSpeedY;
					if (lFlyIcons[i].fSpeedY > 0)
					{
						if (lFlyIcons[i].rectT.y - lFlyIcons[i].rectNow.y <= 2 * Utils.scaleY)
						{
							lFlyIcons[i].isYarrived = true;
						}
					}
					else if (lFlyIcons[i].fSpeedY < 0)
					{
						if (lFlyIcons[i].rectT.y - lFlyIcons[i].rectNow.y >= -2 * Utils.scaleY)
						{
							lFlyIcons[i].isYarrived = true;
						}
					}
					else
					{
						lFlyIcons[i].rectNow.y = lFlyIcons[i].rectT.y;
						lFlyIcons[i].isYarrived = true;
					}
				}
				// The size keeps changing until it is within 3 scaled pixels of the target, then
				// snaps.
				if (Mathf.Abs(lFlyIcons[i].rectNow.width - lFlyIcons[i].rectT.width) > 3 * Utils.scaleX)
				{
					lFlyIcons[i].rectNow.width += Time.deltaTime * lFlyIcons[i].fScaleSpeedWidth;
				}
				else
				{
					lFlyIcons[i].rectNow.width = lFlyIcons[i].rectT.width;
				}
				if (Mathf.Abs(lFlyIcons[i].rectNow.height - lFlyIcons[i].rectT.height) > 3 * Utils.scaleY)
				{
					lFlyIcons[i].rectNow.height += Time.deltaTime * lFlyIcons[i].fScaleSpeedHeight;
				}
				else
				{
					lFlyIcons[i].rectNow.height = lFlyIcons[i].rectT.height;
				}
			}
			if (lFlyIcons[i].texIcon != null)
			{
				GUI.DrawTexture(lFlyIcons[i].rectNow, lFlyIcons[i].texIcon);
			}
			if (lFlyIcons[i].isXarrived && lFlyIcons[i].isYarrived)
			{
				// Once the arrive wait runs out, the icon is released and removed. The break stops
				// the loop after the removal, so at most one icon leaves per call and no index is
				// skipped.
				lFlyIcons[i].isMoving = false;
				bool canRemove = true;
				lFlyIcons[i].fArriveWaitTime -= Time.deltaTime;
				if (lFlyIcons[i].fArriveWaitTime > 0)
				{
					canRemove = false;
				}
				if (canRemove && lFlyIcons[i].texIcon != null)
				{
					if (lFlyIcons[i].strIcon != null)
					{
						Resource.FreeIcon(lFlyIcons[i].strIcon);
						lFlyIcons[i].texIcon = null;
					}
					else
					{
						Resources.UnloadAsset(lFlyIcons[i].texIcon);
					}
					lFlyIcons.RemoveAt(i);
					break;
				}
			}
		}
	}

	//绘制引导箭头
	public static void DrawGuidArrow(Rect rectArrow, int dir)
	{
		if (Event.current.type != EventType.repaint)
		{
			return;
		}
		// Direction 0 moves the arrow up and turns it 180 degrees, 1 moves it down, 2 moves it
		// left at 90 degrees, and 3 moves it right at -90 degrees. Any other value draws in place
		// without turning. The 35-pixel offset follows the fight GUI scale.
		float fOffset = 35 * Utils.fightGUIScale;
		float fRotateAngle = 0;

		if (dir == 0)
		{
			rectArrow.y -= fOffset;
			fRotateAngle = 180f;
		}
		else if (dir == 1)
		{
			rectArrow.y += fOffset;
			fRotateAngle = 0f;
		}
		else if (dir == 2)
		{
			rectArrow.x -= fOffset;
			fRotateAngle = 90f;
		}
		else if (dir == 3)
		{
			rectArrow.x += fOffset;
			fRotateAngle = -90f;
		}

		Matrix4x4 svMat = GUI.matrix;
        GUI.matrix = Matrix4x4.identity;
        GUIUtility.RotateAroundPivot(fRotateAngle, rectArrow.center);
        GUI.matrix = svMat * GUI.matrix;
		// Plays the 3x3 arrow sheet at 11 frames per second, rotated by the matrix set above.
		Graphics.DrawFrameTexture(rectArrow, CommonTexture2.GuidArrowFrame, 3, 3, (int)(Time.time * 11));

		GUI.matrix = svMat;
	}
}
