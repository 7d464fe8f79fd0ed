/*
 * Initializes Unity Ads with the Android game ID on Start, then shows a banner that other scripts
 * can hide or destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class JetmaniaAdManager : MonoBehaviour {
	public string admobBannerIOS="YOUR_ADMOB_BANNER_IOS_ID";
	public string admobBannerAndroid="YOUR_ADMOB_BANNER_ANDROID_ID";
	public string admobInterstatialIOS="YOUR_ADMOB_INTERSTITIAL_IOS_ID";
	public string admobInterstatialAndroid="YOUR_ADMOB_INTERSTITIAL_ANDROID_ID";
	public string unityAdIOS="YOUR_UNITY_ADS_IOS_GAME_ID";
	public string unityAdAndroid="YOUR_UNITY_ADS_ANDROID_GAME_ID";
	
	void Start () {
		// Initialization comes first so the SDK is set up before the banner Show call.
		RequestInterstatial();
		CreateBanner();
	}

	void Update () { }

	public void HideBanner() {
		Advertisement.Banner.Hide();
	}
	public void DestroyBanner() {
		// Hide(true) destroys the banner instead of just hiding it.
		Advertisement.Banner.Hide(true);
	}
	public void CreateBanner() {
		Advertisement.Banner.Show();
	}

	public void RequestInterstatial() {
	Advertisement.Initialize(unityAdAndroid);
	}

}
