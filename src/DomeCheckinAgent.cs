/// <summary>
/// Declares two private parameterless methods, Start and Update, with empty bodies.
/// </summary>
public class DomeCheckinAgent
{
    
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}


}
