/*
 * Drives the main menu panel. On the first Init it looks up its child buttons by name, wires their
 * click handlers, and restores the saved mute states into MyAudioManager and onto the two toggle
 * sprites. Level and daily-challenge clicks push a panel group onto MyGameManager's panel stack.
 * The ad button overlays the config panel without hiding this one, and the two toggles flip audio
 * mute and swap their sprites. Init runs again each time the panel is shown, but after the first
 * run only the daily-challenge button's visibility is refreshed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainUIPanelManager : Singleton<MainUIPanelManager> ,IManagerHandler{


	private Button m_FixedLevelBtn;
	private Button m_DailyChallengeBtn;
	private Button m_RateButton;
	public  Button m_AdButton;
	private Button m_newAdBtn;

	/// <summary>
	/// In both lists, index 0 is the unmuted sprite and index 1 the muted one, so each list needs
	/// at least two entries before Init or a toggle click.
	/// </summary>
	public  List<Sprite> _volumnImage;
	public  List<Sprite> _musicImage;
	private Button m_musicButton;
	private Button m_volumnButton;

	public GoogleMobileAds.Api.InterstitialAd interstitial;


	#region IManagerHandler
	/// <summary>
	/// The first Init sets this, so lookups and listener wiring happen once; without it, every
	/// later Init would stack duplicate AddListener handlers.
	/// </summary>
	private bool _viewFlag;
	public bool viewFlag{
		get{
			return _viewFlag;
		}

		set{
			_viewFlag = value;
		}
	}
	public void Init ()
	{
		if (!viewFlag) {
			viewFlag = true;
			FindView ();
			AddEventListener ();
			Singleton<MyAudioManager>.Instance.Init ();
			// MyAudioManager's toggle methods write these keys, with 1 meaning muted; when a key
			// is absent, that source keeps whatever mute state it already has.
			if (PlayerPrefs.HasKey ("MuteVolumn")) {
				Singleton<MyAudioManager>.Instance.SetVolumnMute (PlayerPrefs.GetInt ("MuteVolumn") == 1);
			}
			if (PlayerPrefs.HasKey ("MuteBg")) {
				Singleton<MyAudioManager>.Instance.SetBgMute (PlayerPrefs.GetInt ("MuteBg") == 1);
			}

			if (Singleton<MyAudioManager>.Instance.GetBgMute ()) {
				m_musicButton.image.sprite = _musicImage [1];
			} else {
				m_musicButton.image.sprite = _musicImage [0];
			}
			if (Singleton<MyAudioManager>.Instance.GetVolumMute ()) {
				m_volumnButton.image.sprite = _volumnImage [1];
			} else {
				m_volumnButton.image.sprite = _volumnImage [0];
			}
		}
		// This sits outside the guard, so it is rechecked on each Init: the button shows only once
		// the highest cleared fixed level is 25 or more.
		m_DailyChallengeBtn.gameObject.SetActive(Singleton<MyGameManager>.Instance.m_currMaxFixedLevel >= 25);
	}

	public void FindView ()
	{
		m_FixedLevelBtn = transform.Find ("FixLevelButton").GetComponent<Button> ();
		m_DailyChallengeBtn = transform.Find ("DailyChallengeButton").GetComponent<Button> ();
		m_RateButton = transform.Find ("RateButton").GetComponent<Button> ();
		m_AdButton = transform.Find ("AdButton").GetComponent<Button> ();
		m_newAdBtn = transform.Find ("NewAdButton").GetComponent<Button> ();
		m_musicButton = transform.Find ("musicButton").GetComponent<Button> ();
		m_volumnButton = transform.Find ("volumnButton").GetComponent<Button> ();
	}

	public void AddEventListener ()
	{
		// Assigning onClick replaces any earlier handler, unlike the AddListener calls below.
		EventTriggerListener.Get (m_FixedLevelBtn.gameObject).onClick = (go) => {
			
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			Singleton<FixedLevelPanelManager>.Instance.SetData(false);
			// With no type list, MyGameManager hides and disposes the current top group, here this
			// panel, and shows both new panels as a single stack entry.
			Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>{
				Singleton<FixedLevelPanelManager>.Instance.transform,Singleton<SecondPagePanelManager>.Instance.transform
			});
		};
		EventTriggerListener.Get (m_DailyChallengeBtn.gameObject).onClick = (go) => {
			StatisticManager.SetClickStatistic(StatisticManager._DailyChallengeBtn,1);
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>{
				Singleton<DailyChallengePanelManager>.Instance.transform,Singleton<SecondPagePanelManager>.Instance.transform
			});
		};
		m_RateButton.onClick.AddListener (() => {
			StatisticManager.SetClickStatistic(StatisticManager._RateMainBtn,1);
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			if(!string.IsNullOrEmpty(Singleton<MyGameManager>.Instance.packageName_Android)){
				Application.OpenURL(Singleton<MyGameManager>.Instance.packageName_Android);
			}

		});
		m_AdButton.onClick.AddListener (() => {
			StatisticManager.SetClickStatistic(StatisticManager._AdMainBtn,1);
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.AdConfig, null, null, false, ConfigType.None);
			// Traced through PushStackTrans: only the config panel (ChangeShowNoEffChangeStack)
			// forms the new stack entry and this panel stays visible. Both are raised to the
			// front, that type suppresses the panel animation, and both get Init, which rechecks
			// the daily-challenge button here.
			Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>{
				transform,Singleton<ConfigUIPanelManager>.Instance.transform
			}, new List<PushStackType>{
				PushStackType.OnlyChangeShow,PushStackType.ChangeShowNoEffChangeStack
			});
		});
		// This skips the stack entirely: the config panel is reset and initialised, then its own
		// ad button click is fired directly.
		m_newAdBtn.onClick.AddListener (() => {
			Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.None, null, null, false, ConfigType.None);
			Singleton<ConfigUIPanelManager>.Instance.Init();
			Singleton<ConfigUIPanelManager>.Instance.m_adButton.onClick.Invoke();
		});

		m_musicButton.onClick.AddListener(()=>{
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			// MuteBgAudio flips and saves the state, then returns the new value, which picks the
			// sprite.
			if(	Singleton<MyAudioManager>.Instance.MuteBgAudio()){
				m_musicButton.image.sprite = _musicImage[1];
			}else {
				m_musicButton.image.sprite = _musicImage[0];
			}
		});

		m_volumnButton.onClick.AddListener(()=>{
			Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick,false,true);
			if(Singleton<MyAudioManager>.Instance.MuteVolumnAudio()){
				m_volumnButton.image.sprite = _volumnImage[1];
			}else{
				m_volumnButton.image.sprite = _volumnImage[0];
			}
		});
	}

	public void Dispose ()
	{
		
	}

	#endregion


}
