using UnityEngine;

/// <summary>
/// A MonoBehaviour with empty Start and Update.
/// </summary>
public class SpellManager : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
