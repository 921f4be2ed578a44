using UnityEngine;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class Engine : MonoBehaviour {

	public static Engine Instance;

	public string AnaliticsKey;
	public string AnaliticsFullKey;

	public string AnaliticsIOSKey;
	public string AnaliticsIOSFullKey;

	public string AdmobAndroidKey;
	public string AdmobIOSKey;

	public string UnityAndroidKey;
	public string UnityIOSKey;

	public string AppodealAndroidKey;
	public string AppodealIOSKey;

	public string CrossPromoBundle;
	public string CrossPromoAppleId;

	public string Bundle; // Сюда кладем аппликейшн ID из гугла
	public string BundleFull; // Сюда кладем аппликейшн ID из гугла
	public string AppleId; // Сюда кладем IOS ID из Apple
	public string AppleIdFull; // Сюда кладем IOS ID из Apple

	public string PushwooshCode;
	public string PushwooshCodeFull;

	public string PushwooshProject;
	public string PushwooshProjectFull;

	public string FlurryKey;
	public string FlurryKeyFull;

	public bool FullBuild;

	public static GameData.User User = new GameData.User();
	public static ProtectedSystem.ProtectedParameter Fish = new ProtectedSystem.ProtectedParameter();

	public string AnaliticsCode
	{
		get { return FullBuild ? AnaliticsFullKey : AnaliticsKey; }
	}

	public string GooglePlayLink
	{
		get { return "market://details?id=" + Bundle;}
	}
	
	public string GooglePlayLinkFull
	{
		get { return "market://details?id=" + BundleFull; }
	}
	
	// Ссылка на страницу приложения в Appstore
	public string AppStoreLink
	{
		get { return "itms-apps://itunes.apple.com/app/" + AppleId; }
	}

	// Ссылка на страницу приложения в Appstore
	public string AppStoreLinkFull
	{
		get { return "itms-apps://itunes.apple.com/app/" + AppleIdFull; }
	}
	
	public string GooglePlayCrossPromoLink
	{
		get { return "market://details?id=" + CrossPromoBundle; }
	}
	
	// Ссылка на страницу приложения в Appstore
	public string AppStoreCrossPromoLink
	{
		get { return "itms-apps://itunes.apple.com/app/" + CrossPromoAppleId; }
	}

	public Animation PromoAds;

	private static float _nextInterstitial;
	private static float _nextVideo;
	private static int _rateSkip;
	private static int _gameStart;
	private static bool _videoAds;

	private static bool showedAds;

	private static Action _success;
	private static VideoAdsEvent _event;

	private static AppodealRewardedCallback AppodealCallback = new AppodealRewardedCallback();

	private UiFieldUpdater<int> _money = new UiFieldUpdater<int>();

	public static Texture2D GetIco(int id)
	{
		return ResolutionSwitchController.LoadTexture("ico/ico_" + (id + 1));
	}

	public static bool IsFull {
		
		get { return Instance.FullBuild; }
	}

	public void Awake()
	{
		Instance = this;

        User.Load();

		if (PlayerPrefs.HasKey ("fm")) {
			Fish.SetEncryptionValue( PlayerPrefs.GetString ("fm"));
		} else {
			Fish.Value = 10;
		}

		Pushwoosh.APP_CODE = FullBuild ? PushwooshCodeFull : PushwooshCode;
		Pushwoosh.GCM_PROJECT_NUMBER = FullBuild ? PushwooshProjectFull : PushwooshProject;

		PushNotificationsAndroid pushManager = Pushwoosh.Instance;

		GameData.DailyBonus.Load();

		TournamentTimeLeft = GameData.Tournament.TimeLeft;

		#if UNITY_ANDROID
		// то, что ниже, должно быть включено в Awake
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
								.Build();
		
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
		#endif
	}

	public void Start()
	{
		DontDestroyOnLoad (gameObject);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		GoogleAnalyticsV4.instance.StartSession();

		_rateSkip = PlayerPrefs.GetInt ("rate", 3);

		if (_rateSkip > 0) {
			_rateSkip--;
			PlayerPrefs.SetInt("rate", _rateSkip);
		}

		_gameStart = PlayerPrefs.GetInt ("gamestart", 0);

		_gameStart++;

		PlayerPrefs.SetInt ("gamestart", _gameStart);

		PlayerPrefs.Save ();

		InitAds();

		AuthSocialGame();
	}

	public void Update()
	{
		if (_money.IsChange (Fish.Value)) {
			PlayerPrefs.SetString ("fm", Fish.GetEncryptionValue ());
			PlayerPrefs.Save ();
		} 
	}

	public void OnDestroy()
	{
		GoogleAnalyticsV4.instance.StopSession();
	}

	public void OnRateApp()
	{
		_rateSkip = -1;
		PlayerPrefs.SetInt("rate", -2);
		PlayerPrefs.Save ();

		GoogleAnalyticsV4.instance.LogEvent("Rate", "Rate", "GameStarted: " + _gameStart, 0);
		
		if (IsFull)
			OpenFull();
		else
			OpenLite();
	}
	
	public void OnRateLater()
	{
		_rateSkip = 3;
		PlayerPrefs.SetInt("rate", _rateSkip);
		PlayerPrefs.Save ();

		GoogleAnalyticsV4.instance.LogEvent("Rate", "Later", "GameStarted: " + _gameStart, 0);
	}
	
	public void OnRateNo()
	{
		_rateSkip = -1;
		PlayerPrefs.SetInt("rate", -1);
		PlayerPrefs.Save ();

		GoogleAnalyticsV4.instance.LogEvent("Rate", "No", "GameStarted: " + _gameStart, 0);
	}

	public void OpenFull()
	{
		if (!IsFull)
			GoogleAnalyticsV4.instance.LogEvent("Ads", "NoAds", "OpenFull", 1);
		
		Application.OpenURL(GooglePlayLinkFull);
	}

	public void OpenMoreLevels()
	{
		if (!IsFull)
			GoogleAnalyticsV4.instance.LogEvent("Ads", "MoreLevels", "OpenFull", 1);
		
		Application.OpenURL(GooglePlayLinkFull);
	}

	public void OpenLite()
	{
		Application.OpenURL(GooglePlayLink);
	}

	#region Ads

	public static void ShowPromoAds()
	{
		if (showedAds)
			return;

		showedAds = true;

		if (_gameStart == 1)
			return;

		int counter = PlayerPrefs.GetInt("promoads", 0);

		if (counter > 3)
			return;

		counter++;
		PlayerPrefs.SetInt("promoads", counter);
		PlayerPrefs.Save();
	
		if (_gameStart % 2 == 0)
			return;


		Instance.PromoAds.SetActive(true);

		ActiveAnimation ani = ActiveAnimation.Play(Instance.PromoAds, AnimationOrTween.Direction.Forward);

		ani.onFinished.Add(new EventDelegate(() => {
			Instance.PromoAds.SetActive(false);
		}));
	}

	public void CrossPromo()
	{
		Application.OpenURL(GooglePlayCrossPromoLink);
	}

	private static float GetAdsTimer()
	{
		if (_gameStart == 1)
			return Time.time + 10.0f * 60.0f;
			
		if (_gameStart > 1 && _gameStart <= 5)
			return Time.time + 5.0f * 60.0f;
			
		return 0.0f;
	}

	private void InitAds()
	{
		if (IsFull) // Only LITE!
			return;
		
		Appodeal.disableNetwork ("chartboost");
		Appodeal.initialize (AppodealAndroidKey, Appodeal.REWARDED_VIDEO);
		Appodeal.cache (Appodeal.REWARDED_VIDEO);

		NewInterstitial();

		_nextInterstitial = GetAdsTimer();

		_videoAds = (_gameStart > 5);

		if (Advertisement.isSupported) {
			Advertisement.Initialize (UnityAndroidKey, false);
		} else {
			Debug.Log("Platform not supported");
		}
	}

	public static GoogleMobileAds.Api.InterstitialAd Interstitial;

	public static bool ShowInterstitial()
	{
		if (_rateSkip == 0) {
			UI.ShowWindow("RateProposelWindow", true);
			return true;
		}

		if (IsFull)
			return true;
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		
		if (_nextInterstitial > Time.time) {
			Debug.Log("Ad break");
			return false;
		}

		return ShowInterstitialProcess();
	}
	
	private static bool ShowInterstitialProcess()
	{
		if (Interstitial.IsLoaded()) {

			_nextInterstitial = Time.time + 2.0f * 60.0f;
			
			Debug.Log("Ad show!");
			
			Interstitial.Show();

			NewInterstitial();
			
			return true;
		} else {
			Debug.Log("Ad not loaded");

			NewInterstitial();
			
			return false;
		}
	}
	
	private static void NewInterstitial()
	{
		Interstitial = new GoogleMobileAds.Api.InterstitialAd (Instance.AdmobAndroidKey);
		
		Debug.Log("Ad new request");
		
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

		Interstitial.LoadAd(request);
	}

	public static void ShowVideoAds(Action success, VideoAdsEvent @event)
	{
		if (IsFull || GameData.Tournament.IsWinner) {
			
			if (@event != VideoAdsEvent.Fish) {
				success();
				return;	
			}
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.LogError("Internet not reachable, can't show ads");
			UI.ShowWindow("InternetNotReachableAdsWindow", true);
			return;
		}
		
		if (@event == VideoAdsEvent.Help && _nextVideo > Time.time)
		{
			success();
			return;
		}
		
		if(!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && !Advertisement.IsReady("rewardedVideoZone")){
			
			Debug.Log ("Video not ready!");
			
			if(success != null && @event != VideoAdsEvent.Fish){
				success();	
			}
			
			#if UNITY_ANDROID
			GoogleAnalyticsV4.instance.LogEvent("Ads", "NotReady", "RewardedVideo", 0);
			#elif UNITY_IOS
			GoogleAnalyticsV4.instance.LogEvent("Ads", "NotReady", "RewardedVideo", 0);
			#endif
			return;
		} 

		_success = success;
		_event = @event;

		switch (@event) {
		case VideoAdsEvent.Help:
			UI.ShowWindow("HelpProposelWindow", true);
			break;
		case VideoAdsEvent.Charge:
			UI.ShowWindow("ChargeProposelWindow", true);
			break;
		case VideoAdsEvent.Fish:
			UI.ShowWindow("FishProposelWindow", true);
			break;
		}
	}
	
	public void ShowVideoAction()
	{
		if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)) {
			AppodealCallback.finished = () => {
				_success();
				#if UNITY_ANDROID
				GoogleAnalyticsV4.instance.LogEvent("Ads", "Viewed", "RewardedVideo", 0);
				#elif UNITY_IOS
				GoogleAnalyticsV4.instance.LogEvent("Ads", "Viewed", "RewardedVideo", 0);
				#endif
				
				if(_event == VideoAdsEvent.Help)
					_nextVideo = Time.time + 2.0f*60.0f; // 2 минуты
			};
			
			Appodeal.setRewardedVideoCallbacks (AppodealCallback);
			Appodeal.show (Appodeal.REWARDED_VIDEO);
			Appodeal.cache (Appodeal.REWARDED_VIDEO);
		} else {
			
			Advertisement.Show("rewardedVideoZone", new ShowOptions {
				resultCallback = result => {
					// Handle result of ad task each time you call Advertisement.Show
					// From inside the delegate you can call other methods (e.g. playing sounds in Unity)
					
					Debug.Log(result);
					
					if (result == ShowResult.Finished && _success != null) {
						
						_success();
						
						#if UNITY_ANDROID
						GoogleAnalyticsV4.instance.LogEvent("Ads", "Viewed", "RewardedVideo", 0);
						#elif UNITY_IOS
						GoogleAnalyticsV4.instance.LogEvent("Ads", "Viewed", "RewardedVideo", 0);
						#endif
						
						if(_event == VideoAdsEvent.Help)
							_nextVideo = Time.time + 2.0f*60.0f; // 2 минуты
					}

				}
			});
		}
	}
	
	#endregion
	
	#region Tournament
	public static float TournamentTimeLeft;
	
	public static string ConvertTime(float time)
	{
		return (int)(time / 60.0f) + ":" + ((int)(time % 60.0f)).ToString ("00");
	}

	[ContextMenu("ResetTournament")]
	public void ResetTournament()
	{
		GameData.Tournament.Attempt = 0;
		GameData.Tournament.Access = false;
		GameData.Tournament.Score = 0;
	}
	#endregion

	#region Online
	public void OpenOnline()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			UI.ShowWindow("InternetNotReachableWindow", true);
			return;
		}

		UI.ShowScreen("OnlineScreen");
	}

	public void AuthSocialGame()
	{
		Social.localUser.Authenticate((bool success) => {
			Debug.Log ("#Social auth: " + success);
			
			AttachUserData();
		});
	}

	public static bool AssertSocialAuthorized()
	{
		if (Social.localUser.authenticated)
			return true;

		UI.ShowWindow ("AuthSocialGameWindow", false);

		return false;
	}

	private static void AttachUserData()
	{
        if (!Social.localUser.authenticated)
        {
			// AUTH FAIL
			Server.GetTop ();
			Server.GetBlitzTop ();
			Server.GetProgress ();

			GameData.Achievements.LoadAchievements();
			
			Debug.Log("#Social: NO AUTH");
			return;
        }
		User.UID = Social.localUser.id;
		User.Name = Social.localUser.userName;
		
		User.Friends = new string[0];
		
		Social.localUser.LoadFriends (OnLoadFriends);
		
		Server.GetTop ();
		Server.GetBlitzTop ();
		Server.GetProgress ();
		GameData.Achievements.LoadAchievements();
		
		Debug.Log ("#Social: AUTH SUCCESS");
	}
	
	private static void OnLoadFriends(bool success)
	{
		User.Friends = new string[Social.localUser.friends.Length];
		
		for (int i = 0; i < Social.localUser.friends.Length; i++) {
			User.Friends[i] = Social.localUser.friends[i].id;
		}
	}
	
	public void OpenAchivements()
	{
		if (AssertSocialAuthorized())
		{	
			Social.ShowAchievementsUI();
			GoogleAnalyticsV4.instance.LogScreen("Leaderboard");
		}
	}
	#endregion

	public void OpenLeaderboard()
	{
		UI.ShowScreen("ProfileTopScreen");
		GoogleAnalyticsV4.instance.LogScreen("Leaderboard");
	}

	public void ResetAchievements()
	{
		for (int i = 0; i < GameData.Achievements.Items.Length; i++) {
			GameData.Achievements.Items[i].ResetAchievement();
		}

		PlayerPrefs.Save ();
	}
}
