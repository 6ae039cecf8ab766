/*
 * Counts objects tagged Finish inside this trigger, sending incCubes on entry and decCubes on exit
 * to the object tagged MainCamera through SendMessage.
 */
using UnityEngine;

public class cubeSensor: MonoBehaviour {
	
	public int count;
	public GameObject mainCam;
	
	void Start()
	{
		mainCam = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	void FixedUpdate()
	{
		
	}
	
	void OnCollisionEnter(Collision other)
	{
		Debug.Log(other.gameObject.tag);
	}
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.tag);
		if(other.gameObject.tag == "Finish")
		{
			count += 1;
		mainCam.SendMessage("incCubes");
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Finish")
		{
			count -= 1;
			mainCam.SendMessage("decCubes");
		}
	}
	
}
