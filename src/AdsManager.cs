/*
 * A MonoBehaviour that persists across scenes as one instance, initializes Unity Ads once in Awake
 * and shows placements by name. Reward requests store their type and quantity in fields, and the
 * Unity Ads result callback reads them later. When a "rewardedVideo" ad finishes, the stored
 * reward goes to a RewardPopup. The fields lastZone, adRewardType and adRewardQuantity are shared
 * between the request and the callback, so a newer request overwrites the reward still pending
 * from an earlier one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
	private static AdsManager instance = null;
	public static AdsManager Instance {
		get {
			return instance;
		}
	}
	private AdRewardType adRewardType;
	private int adRewardQuantity;

	public enum AdRewardType{
		none,coins,gems
	}


	void OnGUI() {
		
	}
	// Use this for initialization
	void Awake () {
		// The first instance keeps itself and calls Advertisement.Initialize. Any later copy, for
		// example from reloading a scene, destroys itself, so initialization happens only once.
		if (Instance == null) {
			instance = this;
			DontDestroyOnLoad (this.gameObject);
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");

		} else {
			Destroy (this.gameObject);
		}
	}
	void Start () {


	}



	private  string lastZone = "video";
	public void ShowConsole(){
	
	}
	public void ShowInterstital(){
		
		Debug.LogError ("ShowInterstital");
		lastZone = ("video"); 
		ShowAd (lastZone);

	}
	public void ShowVideo(){

		lastZone = ("video"); 
		ShowAd (lastZone);

	}
	/// <summary>
	/// The reward is held in fields rather than passed along, because it is only granted later,
	/// inside AdCallbackhandler.
	/// </summary>
	public void ShowIncentiveVideo(AdRewardType rewardType, int quantity){
		adRewardType = rewardType;
		adRewardQuantity = quantity;
		lastZone = ("rewardedVideo"); 
		ShowAd (lastZone);

	}
	public void ShowBanner(){
		AdsController.SharedObject().ShowBannerAd();
	}

	/// <summary>
	/// These checks always return true. Readiness is actually tested only in ShowAd, through
	/// Advertisement.IsReady.
	/// </summary>
	public bool IncentiveVideoAvailable(){
		return true;
	}
	public bool VideoAvailable(){
		return true;
	}
	public bool InterstitialAvailable(){
		return true;
	}
	private void AdRewardCallBack(){
		int quantityToAdd = 0;
		// Both coins and gems pass the stored quantity through unchanged, and none keeps 0. For
		// example, ShowIncentiveVideo(coins, 50) leads to ShowRewardPopup(coins, 50).
		switch (adRewardType) {
		case AdRewardType.coins:

			quantityToAdd = adRewardQuantity; 
			break;
		case AdRewardType.gems:
			
			quantityToAdd = adRewardQuantity;
			break;
		}
		FindObjectOfType<RewardPopup> ().ShowRewardPopup (adRewardType,quantityToAdd);
	}

	public void ShowAd(string zone = ""){
		// An empty zone is turned into null so that Advertisement uses its default placement. If
		// the placement is not ready, nothing is shown and the callback never runs, so no reward
		// is given.
		if (string.Equals (zone, string.Empty)) {
			zone = null;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = AdCallbackhandler;
		if (Advertisement.IsReady (zone)) {
			

			Advertisement.Show (zone, options);
		} 
	}

	private void AdCallbackhandler(ShowResult result){
		switch (result) {   
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");
			// Only a finished rewarded placement grants the reward. Finished plain videos, skips
			// and failures are just logged.
			if (lastZone == "rewardedVideo") {
				AdRewardCallBack();
			} 
			// Reward the user.
			break;
		case ShowResult.Skipped:
			Debug.Log ("Ad skipped. Son, I am dissapointed in you");
			break;
		case ShowResult.Failed:
			Debug.Log ("I swear this has never happened to me before");
			break;
		}
	}
	//Wait for ad only return when ads stops playing , in order to game to continue from pause
	private IEnumerator WaitForAd(){
		// The time scale is saved and set to 0 for as long as Advertisement.isShowing stays true.
		// Frames keep advancing at a time scale of 0, so the per-frame yields still resume, and
		// the saved scale is restored afterwards.
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		//wait till the frame is changed so this won.t affect our timeScale value.
		yield return null;


		while (Advertisement.isShowing) {
			yield return null;
		}
		Time.timeScale = currentTimeScale;
	}
}
