using UnityEngine;

/// <summary>
/// The on-screen move stick (child "Left/LeftJoystick" of the DualJoysticks prefab). A press in
/// InputManager.rectJoyStick sets the stick's centre; dragging gives position, the offset from
/// the centre over fRadius pixels, at most 1 long, with y up. Releasing, or IsEnable false,
/// returns it to zero. Disabling the component hides it.
/// </summary>
public class Joystick : MonoBehaviour
{
	public Vector2 position;
	public float fRadius = 80;

	private bool isEnable = true;
	private bool isPressed;
	private Vector2 center;
	private Texture2D texBack;
	private Texture2D texStick;

	public bool IsEnable
	{
		get { return isEnable; }
		set
		{
			isEnable = value;
			if (!value)
			{
				isPressed = false;
				position = Vector2.zero;
			}
		}
	}

	void Start()
	{
		texBack = Resources.Load("UI/joystick_bg", typeof(Texture2D)) as Texture2D;
		texStick = Resources.Load("UI/joystick", typeof(Texture2D)) as Texture2D;
	}

	void Update()
	{
		if (!isEnable)
		{
			return;
		}
		Vector2 mouse = Input.mousePosition;
		if (Input.GetMouseButtonDown(0) && InputManager.rectJoyStick.Contains(new Vector2(mouse.x, Screen.height - mouse.y)))
		{
			isPressed = true;
			center = mouse;
		}
		if (isPressed && Input.GetMouseButton(0))
		{
			position = (mouse - center) / fRadius;
			if (position.magnitude > 1)
			{
				position = position.normalized;
			}
		}
		else
		{
			isPressed = false;
			position = Vector2.zero;
		}
	}

	void OnGUI()
	{
		if (!isPressed || Event.current.type != EventType.Repaint)
		{
			return;
		}
		Vector2 c = new Vector2(center.x, Screen.height - center.y);
		if (texBack != null)
		{
			GUI.DrawTexture(new Rect(c.x - fRadius, c.y - fRadius, fRadius * 2, fRadius * 2), texBack);
		}
		if (texStick != null)
		{
			float s = fRadius * 0.5f;
			GUI.DrawTexture(new Rect(c.x + position.x * fRadius - s, c.y - position.y * fRadius - s, s * 2, s * 2), texStick);
		}
	}
}
