/*
 * Stands in for UnityEngine.Screen in the game, reporting the size captured at startup. It applies
 * quality presets that scale the rendered resolution and updates GUIManager's scale matrix to
 * match.
 */
using UnityEngine;

public class Screen
{
	/// <summary>
	/// Read once when the class is first used; width and height keep returning these values even
	/// after SetResolution.
	/// </summary>
	static public int src_width = UnityEngine.Screen.width;
	static public int src_height =UnityEngine.Screen.height;

    static public int width 
    {
        get 
        {
            return src_width;
        }        
    }

    static public int height
    {
        get 
        {
            return src_height;
        }          
    }

    static public void SetResolution(EResolutionQuality quality)
    {
		// Height is capped at 900 and the aspect ratio kept: 1920x1080 gives 1600x900, and Low
		// then requests 1066x600.
		int new_height = Mathf.Min(src_height, 900);
    	int new_width = (int)(src_width * ((float)new_height / (float)src_height));

		switch (quality)
        {
			case EResolutionQuality.Low:
				UnityEngine.Screen.SetResolution(new_width * 2 / 3, new_height * 2/ 3, true, 30);
				break;
			case EResolutionQuality.Middle:
				UnityEngine.Screen.SetResolution(new_width * 4 / 5, new_height * 4 / 5, true, 30);
				break;
			case EResolutionQuality.High:
				UnityEngine.Screen.SetResolution(new_width * 8 / 9, new_height * 8 / 9, true, 30);
				break;
			case EResolutionQuality.Ultra:
				UnityEngine.Screen.SetResolution(new_width, new_height, true, 30);
            	break;
			case EResolutionQuality.God:
				// God keeps the current size and passes no refresh rate.
				UnityEngine.Screen.SetResolution(UnityEngine.Screen.width, UnityEngine.Screen.height, true);
				break;
        }

        // Scales GUI drawing by the current size over the startup size.
        GUIManager.gui_scale.x = (float)UnityEngine.Screen.width / (float)src_width;
        GUIManager.gui_scale.y = (float)UnityEngine.Screen.height / (float)src_height;
        GUIManager.gui_matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, GUIManager.gui_scale);
    }
}
