/*
 * Keeps a marker one unit to the left of player_pos and labels it in yellow with its world
 * position. It deletes its own GameObject once player_pos is unset or destroyed.
 */
using UnityEngine;

public class DebugAsix : MonoBehaviour 
{
    private static GUIStyle text_style = null;

	void Start ()
    {
        if (text_style == null)
        {
            text_style = new GUIStyle(CommonText.str30middleStyles[7]);
            text_style.richText = true;
            text_style.fontSize = CommonFont.Size30;
            text_style.normal.textColor = Color.yellow;
        }
	}

    void OnGUI()
    {
        if (!Camera.main)
            return;

        Vector3 sp = Camera.main.WorldToScreenPoint(transform.position);
        GUI.Label(new Rect(sp.x - 200, Screen.height - (sp.y - 15), 400, 30), transform.position.ToString(), text_style);
    }

	void Update () 
    {
        // Unity's bool test on a Transform is false for a destroyed object as well as for null.
        if(!player_pos)
        {
            Object.DestroyImmediate(this.gameObject);
            return;
        }

        transform.position = player_pos.position + Vector3.left;
	}

    public Transform player_pos;
}
