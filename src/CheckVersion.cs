/// <summary>
/// Start does nothing yet.
/// </summary>
public class CheckVersion : ComponentBase {
	public CheckVersion ()
	{
	}

	// Use this for initialization
	public void Start () {
		
	}
	
}
