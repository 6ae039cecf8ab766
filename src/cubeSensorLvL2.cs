/*
 * Variant of the cube sensor that messages the object tagged 2dCam. With type1 it counts up on
 * entry and down on exit; with type2 it counts only up.
 */
using UnityEngine;

public class cubeSensorLvL2: MonoBehaviour {
	
	public int count;
	public GameObject mainCam;
	public bool type1;
	public bool type2;
	public bool type4;
	
	void Start()
	{
		mainCam = GameObject.FindGameObjectWithTag("2dCam");
	}
	
	void FixedUpdate()
	{
		
	}
	
	void OnCollisionEnter(Collision other)
	{
		Debug.Log("boom " + other.gameObject.tag);
	}
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.tag);
		if(other.gameObject.tag == "Finish")
		{
			if(type1 == true)
			{
			count += 1;
			mainCam.SendMessage("incCubes");
			}
			if(type2 == true)
			{
			count += 1;
			mainCam.SendMessage("incCubes");
			// Destroy(this) removes only this sensor component, so the object stays but sends no
			// further messages.
			Destroy(this);
			
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Finish")
		{
			if(type1 == true)
			{
			count -= 1;
			mainCam.SendMessage("decCubes");
			}
			if(type2 == true)
			{
			count += 1;
			mainCam.SendMessage("incCubes");
		}
	}
	}
}
