using UnityEngine;

public class restorebtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
				
		// Starts hidden. Start does not run again when re-enabled later.
		gameObject.SetActive(false);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
