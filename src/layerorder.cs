using UnityEngine;

public class layerorder : MonoBehaviour {

	tk2dTextMesh text;
	// Use this for initialization
	void Start () {
	
		text = GetComponent<tk2dTextMesh>();
		// Order 1 draws this text above renderers left at order 0.
		text.SortingOrder = 1;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
