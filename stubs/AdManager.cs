// Stand-in for the ad service carried by the "Ad Manager" object: it shows no ad, it prints what it
// would show.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public void hideBanner() => Debug.Log("Ads: banner hidden");
	public void showBanner() => Debug.Log("Ads: banner shown");
	public void ShowInterstitial() => Debug.Log("Ads: interstitial shown");
}
