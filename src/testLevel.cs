using UnityEngine;

public class testLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void restartLevel()
	{
		
		// Scenes load by build index, so build settings order matters.
		Application.LoadLevel(7);
		
	}
	
	void loadMainMenu()
	{
		
		Application.LoadLevel(1);
		
	}
}
