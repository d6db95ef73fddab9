/*
 * Central game state and navigation: Start calls Init, which starts the analytics, ad and
 * attribution SDKs once. Init then reloads persisted progress from PlayerPrefs (login days,
 * rate-prompt counters, highest fixed level, coins), sets up ads and audio, and pushes the main
 * menu panel. Panels are shown through a stack of panel groups: PushStackTrans hides the current
 * top group and shows a new one, and BacktoForward pops back to the previous group. A per-panel
 * PushStackType list can change whether each panel is stacked, raised, animated or initialised.
 * Shown panels get Init through IManagerHandler and hidden ones get Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using UnityEngine;
/// <summary>
/// Base Game Manager
/// </summary>
public class MyGameManager : Singleton<MyGameManager>, IManagerHandler {
	private bool _viewFlag;
	public bool viewFlag{
		get{
			return _viewFlag;
		}

		set{
			_viewFlag = value;
		}
	}
	/// <summary>
	/// FindView fetches this animation driver, and Init and the panel methods use it, so FindView
	/// must run before either.
	/// </summary>
	private AnimatorEventInvalid m_anim;



	[System.NonSerialized]
	public string appId_Android = "YOUR_ANDROID_ADMOB_APP_ID";
	[System.NonSerialized]
	public string adBannerId_Android = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	[System.NonSerialized]
	public string adInertId_Android = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	[System.NonSerialized]
	public string adRewardId_Android = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
	[System.NonSerialized]
	public string packageName_Android = "market://details?id=com.water.pipe.plumber";
	[System.NonSerialized]
	public string packageId_Android = "com.water.pipe.plumber";

	[System.NonSerialized]
	public string appId_IOS = "YOUR_IOS_ADMOB_APP_ID";
	[System.NonSerialized]
	public string adBannerId_IOS = "YOUR_IOS_BANNER_AD_UNIT_ID";
	[System.NonSerialized]
	public string adInertId_IOS = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	[System.NonSerialized]
	public string adRewardId_IOS = "YOUR_IOS_REWARDED_AD_UNIT_ID";

	private string flyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

	/// <summary>
	/// Init fills these from the Android ids or from a fixed fallback set, then passes them to
	/// AdsManager.
	/// </summary>
	[System.NonSerialized]
	public string appId;
	[System.NonSerialized]
	public string adBannerId;
	[System.NonSerialized]
	public string adInertId;
	[System.NonSerialized]
	public string adRewardId;
	[System.NonSerialized]
	public string appleAppId_IOS;

	private int _playerCoins;
	public int PlayerCoins{
		get{
			return _playerCoins;
		}
	}
	/// <summary>
	/// 角色金币量变化+ -  i;
	/// </summary>
	/// <param name="changeCount"></param>
	public void ChangePlayerCoins(int changeCount){
		// Positive amounts add coins and negative amounts spend them; every call saves the total
		// and refreshes the coin label.
		_playerCoins += changeCount;
		PlayerPrefs.SetInt ("PlayerCoins", _playerCoins);
		Singleton<SecondPagePanelManager>.Instance.SetCoinTxt (_playerCoins);
	}
	/// <summary>
	/// Rate-prompt state: the never flag is just the presence of the IsNeverJumpRate key, the count
	/// and today flag reset on a new day, and the yesterday flag is loaded only on a day change.
	/// </summary>
	[System.NonSerialized]
	public bool _isNeverJumpRate;
	[System.NonSerialized]
	public bool _isYesterdayNeedJumpRate;
	[System.NonSerialized]
	public int _todayJumpRateCount;
	[System.NonSerialized]
	public bool _hasTodayJumpRate;
	[System.NonSerialized]
	public bool _isJumpRateOpen;
	/// <summary>
	/// Highest cleared fixed level, set only through UpdateMyMaxLevel; it gates the daily challenge
	/// (25) and rate prompts (16).
	/// </summary>
	[System.NonSerialized]
	public int m_currMaxFixedLevel;
	[System.NonSerialized]
	public int _loginDays = 1;


	/// <summary>
	/// Each entry is one group of panels shown together. The top entry is what is on screen, and
	/// BacktoForward never pops the bottom one.
	/// </summary>
	public Stack<List<Transform>> m_currManagerTrans = new Stack<List<Transform>>();

	private Transform _root;

	private void Start(){
		Init();
	}

	private void OnApplicationQuit(){
		Debug.Log ("===============QUIT GAME!!!!");
		// A StopTimer result of -1 is taken as no running timer, so play time is reported only
		// when a timer is running.
		float playTime = Singleton<TimerManager>.Instance.StopTimer ("Statistic1PlayTime");
		if (playTime != -1) {
			StatisticManager.SetPlayerAttriStatistic (GAProgressionStatus.Complete, "Statistic1PlayTime", null, null, playTime);
		}
		// The key acts as a once-only marker, so the current level is reported on the first quit
		// only.
		if(!PlayerPrefs.HasKey("Statistic1MaxLevel")){
			PlayerPrefs.SetInt ("Statistic1MaxLevel", 0);
			StatisticManager.SetPlayerAttriStatistic (GAProgressionStatus.Complete, "Statistic1MaxLevel",null,null, Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel);
		}
	}
	/// <summary>
	/// 初始化操作
	/// </summary>
	public void Init(){
		// SDK start-up and view lookup happen once, while everything after this guard reruns on
		// each Init call.
		if (!viewFlag) {
			GameAnalytics.Initialize ();
			GoogleMobileAds.Api.Mediation.AppLovin.AppLovin.Initialize();
			Facebook.Unity.FB.Init (); 
			AppsFlyer.setAppsFlyerKey (flyerDevKey);
			AppsFlyer.setAppID(flyerDevKey);

			AppsFlyer.init (flyerDevKey, "AppsFlyerTrackerCallbacks");		
			viewFlag = true;
			FindView ();
			AddEventListener ();

		}
		// The key only serves as a marker, so the play-time timer starts on the first launch only.
		if (!PlayerPrefs.HasKey ("Statistic1PlayTime")) {
			PlayerPrefs.SetInt ("Statistic1PlayTime", 0);
			Singleton<TimerManager>.Instance.StartTimer ("Statistic1PlayTime");
		}
		if(!PlayerPrefs.HasKey("LoginDayCount")){
			_loginDays = 1;
			PlayerPrefs.SetInt ("LoginDayCount", 1);
		}else{
			_loginDays = PlayerPrefs.GetInt ("LoginDayCount");
		}
		if(!PlayerPrefs.HasKey("LocalTime")){
			// The date is stored as year,month,day integers without padding and compared field by
			// field below; int.Parse throws if a stored part is not a number.
			PlayerPrefs.SetString ("LocalTime", DateTime.Today.Year + "," + DateTime.Today.Month + "," + DateTime.Today.Day.ToString ());
		}else {
			string localTime = PlayerPrefs.GetString ("LocalTime");
			string[] datetimes = localTime.Split (',');
			if (datetimes != null && datetimes.Length == 3) {
				int year = DateTime.Today.Year;
				int month = DateTime.Today.Month;
				int day = DateTime.Today.Day;
				int localYear = int.Parse (datetimes [0]);
				int localMonth = int.Parse (datetimes [1]);
				int localDay = int.Parse (datetimes [2]);
				// Any difference counts as a new day, including the clock going backwards. In that
				// case the daily challenge result is cleared, the login count grows by one, and
				// the rate counters reset to 0 before they are read below.
				if (localYear != year || localMonth != month || localDay != day) {
					PlayerPrefs.DeleteKey ("MyChallengeResult");
					PlayerPrefs.SetInt ("LoginDayCount",++_loginDays);
					PlayerPrefs.SetString ("LocalTime", DateTime.Today.Year + "," + DateTime.Today.Month + "," + DateTime.Today.Day.ToString ());
					PlayerPrefs.SetInt ("TodayJumpRateCount", 0);
					PlayerPrefs.SetInt ("HasTodayJumpRate", 0);
					// The yesterday flag is loaded only here, so on a same-day restart it keeps
					// its default of false.
					if (!PlayerPrefs.HasKey ("IsYesterdayNeedJumpRate")) {
						_isYesterdayNeedJumpRate = false;		
					} else {
						_isYesterdayNeedJumpRate = PlayerPrefs.GetInt ("IsYesterdayNeedJumpRate") == 1;
					}
				}
			}
		}
		// GetInt gives 0 for a missing key, but UpdateMyMaxLevel checks the key itself, so a first
		// run takes its setup branch.
		UpdateMyMaxLevel (PlayerPrefs.GetInt("HowManyFixedLevel"));

		_isNeverJumpRate = PlayerPrefs.HasKey ("IsNeverJumpRate");
		if (!_isNeverJumpRate) {
			
			if (!PlayerPrefs.HasKey ("TodayJumpRateCount")) {
				_todayJumpRateCount = 0;
			} else {
				_todayJumpRateCount = PlayerPrefs.GetInt ("TodayJumpRateCount");
			}
			if (!PlayerPrefs.HasKey ("HasTodayJumpRate")) {
				_hasTodayJumpRate = false;
			} else {
				_hasTodayJumpRate = PlayerPrefs.GetInt ("HasTodayJumpRate") == 1;
			}

		}
		// A first run starts with 100 coins.
		if (!PlayerPrefs.HasKey ("PlayerCoins")) {
			_playerCoins = 100;
			PlayerPrefs.SetInt ("PlayerCoins", _playerCoins);
		}else{
			_playerCoins = PlayerPrefs.GetInt ("PlayerCoins");
		}
		Singleton<SecondPagePanelManager>.Instance.Init ();
		Singleton<SecondPagePanelManager>.Instance.SetCoinTxt (_playerCoins);

		// If any one Android id is empty, the whole fallback set is used, so ids from the two sets
		// are never mixed.
		if (string.IsNullOrEmpty (appId_Android) || string.IsNullOrEmpty (adBannerId_Android) || string.IsNullOrEmpty (adInertId_Android) || string.IsNullOrEmpty (adRewardId_Android)) {
			appId = "ca-app-pub-3940256099942544~3347511713";
			adBannerId = "ca-app-pub-3940256099942544/6300978111";
			adInertId = "ca-app-pub-3940256099942544/1033173712";
			adRewardId = "ca-app-pub-3940256099942544/5224354917";
		} else {
			appId = appId_Android;
			adBannerId = adBannerId_Android;
			adInertId = adInertId_Android;
			adRewardId = adRewardId_Android;
		}

		AdsManager.instance.init (appId);
		AdsManager.instance.initBanner (adBannerId);
		AdsManager.instance.addInterstitialId (adInertId);
		AdsManager.instance.addRewardedVideoId (adRewardId);


	
		m_anim.Init (WaterPump.PumpType.None);
		Singleton<MyAudioManager>.Instance.Init ();
		// This becomes the base entry of the stack; each Init call pushes it again.
		PushStackTrans (new List<Transform> { Singleton<MainUIPanelManager>.Instance.transform});
	}
	/// <summary>
	/// 跳转给五星好评操作
	/// </summary>
	/// <returns></returns>
	public bool UpdateMyJumpRateCount(){
		if (!_isJumpRateOpen || _isNeverJumpRate) {
			return false;
		}
		_todayJumpRateCount++;
		PlayerPrefs.SetInt ("TodayJumpRateCount", _todayJumpRateCount);
		if (_todayJumpRateCount >= 10) {
			_todayJumpRateCount = 0;
			PlayerPrefs.SetInt ("TodayJumpRateCount", _todayJumpRateCount);
			if (_hasTodayJumpRate) {
				PlayerPrefs.SetInt ("IsYesterdayNeedJumpRate", 1);
			} else {
				_hasTodayJumpRate = true;
				PlayerPrefs.SetInt ("HasTodayJumpRate",1);
				return true;
			}
		} else if (_isYesterdayNeedJumpRate) {
			_isYesterdayNeedJumpRate = false;
			PlayerPrefs.SetInt ("IsYesterdayNeedJumpRate", 0);

			_hasTodayJumpRate = true;
			PlayerPrefs.SetInt ("HasTodayJumpRate",1);
			return true;
		}
		return false;
	}
	/// <summary>
	/// 更新我目前的关卡最大值
	/// </summary>
	public void UpdateMyMaxLevel(int pLevel){
		// A missing key means a new player: level 0, with the pump and water guide flags set false
		// and the other three set true.
		if (!PlayerPrefs.HasKey ("HowManyFixedLevel")) {
			m_currMaxFixedLevel = 0;
			PlayerPrefs.SetInt ("HowManyFixedLevel", m_currMaxFixedLevel);
			Singleton<NewBieGuidePanelManager>.Instance._hasGuidePump = false;
			Singleton<NewBieGuidePanelManager>.Instance._hasGuideWater = false;
			Singleton<NewBieGuidePanelManager>.Instance._hasGuide4TipsTrans = true;
			Singleton<NewBieGuidePanelManager>.Instance._hasGuideExplode = true;
			Singleton<NewBieGuidePanelManager>.Instance._hasGuideAdTrans = true;
		} else {
			m_currMaxFixedLevel = pLevel;
			PlayerPrefs.SetInt ("HowManyFixedLevel", pLevel);

			Singleton<NewBieGuidePanelManager>.Instance._hasGuidePump = true;
			Singleton<NewBieGuidePanelManager>.Instance._hasGuideWater = true;
			// The tips guide flag is false only at exactly level 2 and the explode guide flag only
			// at exactly 10; any other level leaves both true.
			if (m_currMaxFixedLevel == 2) {
				Singleton<NewBieGuidePanelManager>.Instance._hasGuide4TipsTrans = false;
			} else {
				Singleton<NewBieGuidePanelManager>.Instance._hasGuide4TipsTrans = true;
			}
			if (m_currMaxFixedLevel == 10) {
				Singleton<NewBieGuidePanelManager>.Instance._hasGuideExplode = false;
			} else {
				Singleton<NewBieGuidePanelManager>.Instance._hasGuideExplode = true;
			}
		}
		// Rate prompts open from level 16; for example, at level 15 UpdateMyJumpRateCount always
		// returns false.
		_isJumpRateOpen = m_currMaxFixedLevel >= 16;
	}


	/// <summary>
	/// 摄像机震动
	/// </summary>
	/// <param name="pShake"></param>
	public void ShakeMainCmr(bool pShake){
		// True raises the CameraShake flag on the animation driver, and false resets the shake.
		if (pShake) {
			m_anim.SetAnimBoolTrue ("CameraShake",false);
		} else {
			m_anim.ResetMainShake ();
		}
	}
	/// <summary>
	///  栈结构出栈操做
	/// </summary>
	public void BacktoForward(List<PushStackType> move2LstSibling = null){
		// This keeps the bottom entry. On an empty stack, Pop would throw, so a push must have
		// happened first.
		if (m_currManagerTrans.Count == 1) {
			return;
		}
		List<Transform> pTrans = m_currManagerTrans.Pop ();
		if (pTrans != null) {
			SetAtFirstSibling (pTrans);
		}

		// The group below is shown again using the caller's types, which are indexed like that
		// group's panels.
		List<Transform> pTrans2 = m_currManagerTrans.Peek ();
		if (pTrans2 != null) {
			SetAtLastSibling (pTrans2, move2LstSibling);
		}
	}
	/// <summary>
	/// 栈结构入栈操做
	/// </summary>
	/// <param name="mTrans"></param>
	public void PushStackTrans(List<Transform> mTrans,List<PushStackType> move2LstSibling = null){
		// The type list needs the same count as mTrans: this loop indexes mTrans by the type list,
		// and SetAtLastSibling indexes the type list by panel. Only ChangeStackChangeShow and
		// ChangeShowNoEffChangeStack panels form the new entry, and the current top is not hidden,
		// so the new group overlays it.
		if (move2LstSibling != null) {
			List<Transform> pTrans = new List<Transform> ();
			for (int i = 0; i < move2LstSibling.Count; i++) {
				if (move2LstSibling [i] == PushStackType.ChangeStackChangeShow || move2LstSibling [i] == PushStackType.ChangeShowNoEffChangeStack) {
					pTrans . Add(mTrans [i]);
				}
			}
			// If no panel qualifies, nothing is pushed, so BacktoForward then pops the group that
			// was already on top.
			if (pTrans.Count != 0) {
				m_currManagerTrans.Push (pTrans);
			}
		} else {
			//改变物体层级
			if (m_currManagerTrans.Count != 0) {
				List<Transform> pTrans1 = m_currManagerTrans.Peek ();
				if (pTrans1 != null) {
					SetAtFirstSibling (pTrans1);
				}
			}
			m_currManagerTrans.Push (mTrans);
		}
		// This runs on both branches, so the panels are shown even when nothing was pushed.
		SetAtLastSibling (mTrans, move2LstSibling);
	}
	/// <summary>
	/// 改变物体层级，pTrans物体层级第一次变更
	/// </summary>
	/// <param name="pTrans">P trans.</param>
	private void SetAtFirstSibling(List<Transform> pTrans){
		// Each panel is hidden, moved behind its siblings, and its manager is disposed.
		for (int i = 0; i < pTrans.Count; i++) {
			pTrans[i].gameObject.SetActive(false);
			pTrans[i].SetAsFirstSibling();
			IManagerHandler go1 =  pTrans [i].GetComponent<IManagerHandler> ();
			if (go1 != null) {
				go1.Dispose ();
			}
		}
	}
	//设置最后层级变更
	/// <summary>
	/// 设置最后层级变更， pTrans物体层级第二次变更
	/// </summary>
	/// <param name="pTrans">P trans.</param>
	private void SetAtLastSibling(List<Transform> pTrans,List<PushStackType> move2LstSibling = null){
		// The first pass scans the group. A SecondPagePanel below local y 100 changes the
		// animation names chosen later, and a MainUIPanel in the group hides the banner.
		List<string> lstAnims = new List<string>();
		bool isSSAtTask = false;
		string pAnimStr = null;
		bool isOnMain = true;
		for (int i = 0; i < pTrans.Count; i++) {
			if (pTrans [i].name == "SecondPagePanel") {
				if (pTrans [i].localPosition.y < 100) {
					isSSAtTask = true;
				}
			}
			if (pTrans [i].name == "MainUIPanel") {
				isOnMain = false;
			}
		}
		// Any single ChangeShowNoEffChangeStack, ChangeSSNoInit or NeitherChangeAndNoEff entry
		// turns off the animation for the whole group.
		bool isPlayAnim = true;
		for (int i = 0; i < pTrans.Count; i++) {
			if (move2LstSibling == null) {
				pTrans [i].SetAsLastSibling ();
			} else {
				//物体层级往上
				if (move2LstSibling [i] == PushStackType.ChangeStackChangeShow || move2LstSibling[i]== PushStackType.OnlyChangeShow||move2LstSibling[i] == PushStackType.ChangeShowNoEffChangeStack || move2LstSibling[i] == PushStackType.ChangeSSNoInit) {
					pTrans [i].SetAsLastSibling ();
				} else {
					//物体层级往下
					pTrans [i].SetAsFirstSibling ();
				}
				if (move2LstSibling [i] == PushStackType.ChangeShowNoEffChangeStack ||move2LstSibling[i]== PushStackType.ChangeSSNoInit || move2LstSibling[i] == PushStackType.NeitherChangeAndNoEff ) {
					isPlayAnim = false;
				}
			}

			// The animation state name defaults to the panel name; the two cases below substitute
			// another panel's name.
			pAnimStr = pTrans [i].name;
			if (pTrans [i].name == "FixedLevelPanel") {
				if(isSSAtTask)
					pAnimStr = "BattleUIPanel";
			}else if(Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode && pTrans [i].name == "BattleUIPanel" && !isSSAtTask){//因为之前已经逆转动画 所以此处不能再判断动画名 现逻辑上 进入挑战模式后 可以返回主页等(不在赛道在挑战模式下 就是上次一级页为固定赛道 那么此处动画就要反向)
				pAnimStr = "FixedLevelPanel";
			}
			if (move2LstSibling != null) {
				// The pump panel is parked off screen at 10000,10000 and recorded, so that
				// SetNoAnimPanelBack2Place can later return it to the origin.
				if(move2LstSibling [i] != PushStackType.ChangeShowNoEffChangeStack &&move2LstSibling[i] != PushStackType.ChangeSSNoInit && move2LstSibling[i] != PushStackType.NeitherChangeAndNoEff && pTrans [i].name == "WaterPumpGamePanel"){//停留时水泵要保持初始位置
					noAnimPanel.Add(pTrans [i]);
					pTrans [i].localPosition = new Vector3(10000,10000,0);
				}
			}

			// Activation comes before the animation trigger and Init, so a panel's Init runs on an
			// active object.
			pTrans [i].gameObject.SetActive (true);
			lstAnims.Add (pAnimStr);
		}

		if (isPlayAnim) {
			m_anim.SetPanelAnimTrue (lstAnims);
		}


		for (int i = 0; i < pTrans.Count; i++) {
			IManagerHandler go = pTrans [i].GetComponent<IManagerHandler> ();
			// Init is skipped for ChangeSSNoInit, NeitherChange and NeitherChangeAndNoEff; every
			// other type, or a missing type list, initialises the panel.
			if (move2LstSibling == null || (move2LstSibling != null && move2LstSibling[i] != PushStackType.ChangeSSNoInit && move2LstSibling[i] !=  PushStackType.NeitherChange && move2LstSibling[i] != PushStackType.NeitherChangeAndNoEff)) {
				if (go != null) {
					go.Init ();
				}
			}
		}
		// The banner is shown only when the group does not contain MainUIPanel.
		AdsManager.instance.setBannerVisiable (isOnMain);
	}
	/// <summary>
	/// 设置无动画的面板后移
	/// </summary>
	private List<Transform>noAnimPanel = new List<Transform>();
	/// <summary>
	/// Every recorded panel is moved back to its local origin, and the list keeps its entries.
	/// </summary>
	public void SetNoAnimPanelBack2Place(){
		for (int i = 0; i < noAnimPanel.Count; i++) {
			noAnimPanel [i].localPosition = Vector3.zero;		
		}
	}
	/// <summary>
	/// 查找view层物体
	/// </summary>
	public void FindView(){
		// The Root setter accepts only the first value, so later FindView calls leave it
		// unchanged.
		Root = this.transform;
		m_anim = GetComponent<AnimatorEventInvalid> ();
	}

	/// <summary>
	/// 挂载Panel信息
	/// </summary>
	public Transform Root{
		set{ if(_root == null){   _root = value;} }
		get{ return _root; }
	}
	/// <summary>
	/// 添加事件
	/// </summary>
	public void AddEventListener(){
	}

	public void Dispose(){
	}
}

/// <summary>
/// How PushStackTrans and BacktoForward treat one panel: whether it goes on the stack, is shown on
/// top or sent to the back, plays its panel animation and gets Init.
/// </summary>
public enum PushStackType
{
	/// <summary>
	/// Stacked, raised, animated and initialised.
	/// </summary>
	ChangeStackChangeShow,
	/// <summary>
	/// Stacked, raised and initialised, but turns off the group's animation.
	/// </summary>
	ChangeShowNoEffChangeStack,
	/// <summary>
	/// Raised, animated and initialised, but not stacked.
	/// </summary>
	OnlyChangeShow,
	/// <summary>
	/// Raised, without stacking, animation or Init.
	/// </summary>
	ChangeSSNoInit,
	/// <summary>
	/// Sent behind and not stacked or initialised; the animation still plays.
	/// </summary>
	NeitherChange,
	/// <summary>
	/// Sent behind with no stack entry, animation or Init.
	/// </summary>
	NeitherChangeAndNoEff,
	/// <summary>
	/// None of the checks in PushStackTrans or SetAtLastSibling match this type, so its panel is
	/// not stacked, goes behind its siblings, and is still activated, animated and initialised.
	/// </summary>
	ChangeStackHideShow
}
