/*
 * Listens for Appodeal rewarded-video events but reacts only to a finished video, logging it and
 * invoking finished, which must be assigned before that.
 */
using UnityEngine;
using AppodealAds.Unity.Common;
using System;

public class AppodealRewardedCallback : IRewardedVideoAdListener {
	
	public Action finished;

	public void onRewardedVideoLoaded () 
	{}
	
	public void onRewardedVideoFailedToLoad () 
	{}
	
	public void onRewardedVideoShown () 
	{}
	
	public void onRewardedVideoFinished (int amount, string name) {

		Debug.Log("Rewarded video finished: " + amount + " name: " + name);
		finished();	
		
	}
	
	public void onRewardedVideoClosed () 
	{}

}
