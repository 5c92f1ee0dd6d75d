using UnityEngine;

/// <summary>
/// The bloom image effect of the main camera. Its work is all in the renderer, which the engine
/// stand-in does not run, and nothing in the game sets it.
/// </summary>
public class FastBloom : MonoBehaviour
{
}
