/*
 * Waits five seconds, then fades the attached CanvasGroup to transparent over about one second,
 * hides the splash panel and stores 1 under "splash" in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class splash : MonoBehaviour {


	public GameObject splashPanel;

	private CanvasGroup group;

	// Use this for initialization
	void Start () 
	{
	
		group = GetComponent<CanvasGroup> ();
		StartCoroutine (FadeOut ());
	}

	IEnumerator FadeOut()
	{
		yield return new WaitForSeconds (5);

		float time = 1f;

		while(group.alpha > 0.0f)
		{
			group.alpha -= Time.deltaTime / time;
			
			yield return null;
		}

		splashPanel.SetActive(false);
		PlayerPrefs.SetInt("splash",1);



	}
}
