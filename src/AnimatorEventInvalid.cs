/*
 * Animator helper that sits on each pump, effect and panel object and drives its Animator.
 * AnimManager calls SetAnimBoolTrue to start a pump clip, and SetFuncAfterAnimStop hands control
 * back to AnimManager for the next pump. EndWinRobotAnim picks the panel that follows a win and
 * pushes it onto MyGameManager's stack. Other members set and clear effect bools such as
 * "electric", "straightBroke", "curveBroke", "10" and "30", and their partner methods undo them.
 * Lightning and panel state are stored by one call and read by a later one.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class AnimatorEventInvalid : MonoBehaviour {

	public Animator m_Anim;
	public WaterPump.PumpType m_Type;
	public EffectType m_effType;

	/// <summary>
	/// The panel chosen by EndWinRobotAnim; it becomes the last entry pushed onto the stack.
	/// </summary>
	private Transform m_robotendtrans;

	/// <summary>
	/// Must run before any method that uses m_Anim, because it reads the Animator from this same
	/// GameObject.
	/// </summary>
	public void Init(WaterPump.PumpType pType) {
		m_Type = pType;
		m_Anim = transform.GetComponent<Animator>();
	}

	/// <summary>
	/// Calls AnimManager.Move2NextAnimator, which fetches the next pump and starts its animators,
	/// so each call moves the sequence on by one pump.
	/// </summary>
	public void SetFuncAfterAnimStop() {
		Singleton<AnimManager>.Instance.Move2NextAnimator();
	}

	/// <summary>
	/// With the flag set, the object is scaled to 0.75 on a 4x6 sheet or 0.5 otherwise, then
	/// activated before the bool is set.
	/// </summary>
	public void SetAnimBoolTrue(string pAnim, bool pIsSetObjActive = false) {
		if(pIsSetObjActive) {
			if(Singleton<WPProxy>.Instance.m_isSheet4X6) {
				transform.localScale = new Vector3(0.75f, 0.75f, 1);
			}else {
				transform.localScale = new Vector3(0.5f, 0.5f, 1);
			}
			gameObject.SetActive(true); 
		}
		m_Anim.SetBool(pAnim, true);
	}

	/// <summary>
	/// Clears every bool that AnimManager may have set for this type; EndPump has no case, since
	/// its "win" bool is cleared by ClearRobotWinAnim.
	/// </summary>
	public void ResetAnim() {
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					m_Anim.SetBool("11", false); break;
			case WaterPump.PumpType.DoubleLine: 					m_Anim.SetBool("211", false); m_Anim.SetBool("222", false); break;
			case WaterPump.PumpType.SingleCurve: 					m_Anim.SetBool("31", false); break;
			case WaterPump.PumpType.DoubleCurve: 					m_Anim.SetBool("411", false); m_Anim.SetBool("422", false); break;
			case WaterPump.PumpType.StartPump:						m_Anim.SetBool("51", false); break;
		}
	}

	public void ClearRobotWinAnim() {
		m_Anim.SetBool("win", false);
	}

	/// <summary>
	/// Scores the win, then picks the follow-up panel. In auto daily-challenge mode it grants coins
	/// only if not already collected. Otherwise level 25 or 16 shows a one-time panel and bumps the
	/// level so it does not repeat. A 3-star result may show the rate panel, and any other result
	/// resets the jump-rate count.
	/// </summary>
	public void EndWinRobotAnim() {

		Singleton<ScoreUIPanelManager>.Instance.SetData(Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar);
		if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode) {
			if (!Singleton<DailyChallengePanelManager>.Instance.CheckIfAlreadyGetCoins(Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel)) {
				Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.CoinGainConfig, null, Singleton<DailyChallengePanelManager>.Instance.m_currRewardCoins.ToString());
				m_robotendtrans = Singleton<ConfigUIPanelManager>.Instance.transform;
				Singleton<MyGameManager>.Instance.ChangePlayerCoins (Singleton<DailyChallengePanelManager>.Instance.m_currRewardCoins);
			} else {
				m_robotendtrans = Singleton<DailyChallengePanelManager>.Instance.transform;
			}
			// The interstitial is shown only when the ad is valid, and its callback only logs.
			if (AdsManager.instance.isInterstitialValid (Singleton<MyGameManager>.Instance.adInertId)) {
				AdsManager.instance.interstitialAds (Singleton<MyGameManager>.Instance.adInertId, delegate {
					Debug.Log("+++++++++++++++广告回弹！");
				});
			}
			Singleton<DailyChallengePanelManager>.Instance.CheckIfUpgradeMaxLevel ();
			Singleton<DailyChallengePanelManager>.Instance.UpdateMyChallengeResult (Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar);
		} else {
			if (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel == 25) {
				Singleton<MyGameManager>.Instance.m_currMaxFixedLevel++;
				Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.DailyPassConfig);
				m_robotendtrans = Singleton<ConfigUIPanelManager>.Instance.transform;
			} else if (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel == 16) {
				Singleton<MyGameManager>.Instance._hasTodayJumpRate = true;
				// The in-memory flag and the PlayerPrefs key are both written, so the value is
				// kept across sessions.
				PlayerPrefs.SetInt("HasTodayJumpRate", 1);
				Singleton<MyGameManager>.Instance.m_currMaxFixedLevel++;
				Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.RateConfig);
				m_robotendtrans = Singleton<ConfigUIPanelManager>.Instance.transform;
			} else if (Singleton<BattleUIPanelManager>.Instance.GetCurrGetStar == 3) {
				if (Singleton<MyGameManager>.Instance.UpdateMyJumpRateCount()) {
					Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.RateConfig);
					m_robotendtrans = Singleton<ConfigUIPanelManager>.Instance.transform;
				} else {
					m_robotendtrans = Singleton<ScoreUIPanelManager>.Instance.transform;
				}
			} else {
				Singleton<MyGameManager>.Instance._todayJumpRateCount = 0;
				PlayerPrefs.SetInt("TodayJumpRateCount", 0);
				m_robotendtrans = Singleton<ScoreUIPanelManager>.Instance.transform;
			}
		}
		Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>(){PushStackType.NeitherChange, PushStackType.NeitherChange});
		// Four transforms pair with four stack types; the first stays unchanged when the end panel
		// is the daily-challenge panel.
		Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>(){Singleton<SecondPagePanelManager>.Instance.transform,
			Singleton<BattleUIPanelManager>.Instance.transform, Singleton<WaterPumpGamePanelManager>.Instance.transform, m_robotendtrans}, 
			new List<PushStackType>(){ (m_robotendtrans == Singleton<DailyChallengePanelManager>.Instance.transform) ? PushStackType.NeitherChange : PushStackType.ChangeStackHideShow, PushStackType.NeitherChange,
										PushStackType.NeitherChange, PushStackType.ChangeStackChangeShow});
	}

	/// <summary>
	/// Stored by PlayCommonLightingAnim and read later by CompleteCommonLightingAnim.
	/// </summary>
	private List<AnimatorEventInvalid> m_tempLighting;
	private WaterPump.Pump m_tempPump;
	private bool currencyFlag;
	/// <summary>
	/// Only stores the targets and starts the "electric" bool; the targets are lit and the pump
	/// rotated only when CompleteCommonLightingAnim runs.
	/// </summary>
	public void PlayCommonLightingAnim(List<AnimatorEventInvalid> pLighting, WaterPump.Pump pPump) {
		m_tempPump = pPump;
		m_tempLighting = pLighting;
		Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Lightning, false);
		Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.Currency, false);
		m_Anim.gameObject.SetActive(true);
		m_Anim.SetBool("electric", true);
	}

	public void ResetCommonLightingAnim() {
		m_Anim.SetBool("electric", false);
	}

	/// <summary>
	/// Each step is skipped when its stored value is null. The order is: hide this object, light
	/// every stored target, rotate the stored pump, then clear the lightning flag.
	/// </summary>
	public void CompleteCommonLightingAnim() {
		if(m_tempLighting != null) {
			gameObject.SetActive(false);
			for(int i = 0; i < m_tempLighting.Count; i++) {
				m_tempLighting[i].LightAfterLighting();
			}
		}
		if(m_tempPump != null) {
			m_tempPump.Move2CurrRotateState();
		}
		if(Singleton<BattleUIPanelManager>.Instance._isNowLightning) {
			Singleton<BattleUIPanelManager>.Instance._isNowLightning = false;
		}
	}

	/// <summary>
	/// The scale is 2.55 on a 4x6 sheet and 1.7 otherwise. Only line and curve types are activated;
	/// start and end pumps get the scale but keep their active state.
	/// </summary>
	public void LightAfterLighting() {
		if(Singleton<WPProxy>.Instance.m_isSheet4X6) {
			m_Anim.transform.localScale = new Vector3(2.55f, 2.55f, 1);
		}else {
			m_Anim.transform.localScale = new Vector3(1.7f, 1.7f, 1);
		}
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					
			case WaterPump.PumpType.DoubleLine: 					
				m_Anim.gameObject.SetActive(true);
			break;
			case WaterPump.PumpType.SingleCurve: 					
			case WaterPump.PumpType.DoubleCurve: 					
				m_Anim.gameObject.SetActive(true);
			break;
		}
	}

	public void ResetLightingAnim() {
	}

	/// <summary>
	/// Line types use "straightBroke" and curve types use "curveBroke"; ResetExplodeAnim clears the
	/// same bools.
	/// </summary>
	public void PlayExplodeAnim() {
		if(Singleton<WPProxy>.Instance.m_isSheet4X6) {
			m_Anim.transform.localScale = new Vector3(5.1f, 5.1f, 1);
		}else {
			m_Anim.transform.localScale = new Vector3(3.5f, 3.5f, 1);
		}
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					
			case WaterPump.PumpType.DoubleLine: 					
				m_Anim.gameObject.SetActive(true);
				m_Anim.SetBool("straightBroke", true);
			break;
			case WaterPump.PumpType.SingleCurve: 					
			case WaterPump.PumpType.DoubleCurve: 					
				m_Anim.gameObject.SetActive(true);
				m_Anim.SetBool("curveBroke", true);
			break;
		}
	}

	public void ResetExplodeAnim() {
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					
			case WaterPump.PumpType.DoubleLine: 					
				m_Anim.SetBool("straightBroke", false);
				break;
			case WaterPump.PumpType.SingleCurve: 					
			case WaterPump.PumpType.DoubleCurve: 					
				m_Anim.SetBool("curveBroke", false);
				break;
		}
	}

	public void EndLightingEffect() {
	}

	public void EndExplodeEffect() {
		gameObject.SetActive(false);
	}

	private Image m_tempParent;
	/// <summary>
	/// Needs an Image on the parent. The _isNowShakingCmr flag makes the camera shake start only
	/// once while it stays set.
	/// </summary>
	public void MidDeplayParent() {
		Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Explode, false);
		m_tempParent = transform.parent.GetComponent<Image>();
		if (m_tempParent.enabled) {
			m_tempParent.enabled = false;
		}
		if(!Singleton<BattleUIPanelManager>.Instance._isNowShakingCmr) {
			Singleton<BattleUIPanelManager>.Instance._isNowShakingCmr = true;
			Singleton<MyGameManager>.Instance.ShakeMainCmr(true);
		}
	}

	/// <summary>
	/// Line types use "10" and curve types use "30", matching ResetCircleAnim.
	/// </summary>
	public void PlayCircleAnim() {
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					
			case WaterPump.PumpType.DoubleLine: 					
				m_Anim.SetBool("10", true);
				break;
			case WaterPump.PumpType.SingleCurve: 					
			case WaterPump.PumpType.DoubleCurve: 					
				m_Anim.SetBool("30", true);
				break;
		}
	}

	public void ResetCircleAnim() {
		switch(m_Type) {
			case WaterPump.PumpType.SingleLine: 					
			case WaterPump.PumpType.DoubleLine: 					
				m_Anim.SetBool("10", false);
				break;
			case WaterPump.PumpType.SingleCurve: 					
			case WaterPump.PumpType.DoubleCurve: 					
				m_Anim.SetBool("30", false);
				break;
		}
	}

	private List<string> m_currPanelAnimNames;

	/// <summary>
	/// The list is kept so ResetPanelAnim can clear the same bools; ResetPanelAnim must not run
	/// before this has stored a list.
	/// </summary>
	public void SetPanelAnimTrue(List<string> pPanelAnimName) {
		m_currPanelAnimNames = pPanelAnimName;
		for (int i = 0; i < m_currPanelAnimNames.Count; i++) {
			m_Anim.SetBool (m_currPanelAnimNames[i], true);
		}
	}

	public void ResetPanelAnim() {
		for (int i = 0; i < m_currPanelAnimNames.Count; i++) {
			m_Anim.SetBool (m_currPanelAnimNames[i], false);
		}
	}

	public void MoveNoAnimPanelBack2Place() {
		Singleton<MyGameManager>.Instance.SetNoAnimPanelBack2Place();
	}

	public void PlayScorePanelStars() {
		// The coroutine runs on this MonoBehaviour, so Unity stops it if this GameObject is
		// deactivated.
		StartCoroutine(Singleton<ScoreUIPanelManager>.Instance.PlayStarsIntiaEff());
	}

	public void PlayStarsSound() {
		Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Stars, false);
	}

	public void RetSetFireWorkScore() {
		m_Anim.SetBool ("firework", false);
	}

	public void SetFireWorkScore() {
		Debug.Log ("+++++++++++++++++++++该死的闪电");
		Singleton<ScoreUIPanelManager>.Instance.SetFireWorkScore ();
	}

	public void ResetScoreUIPanel() {
		m_Anim.SetBool ("ScoreUIPanel", false);
	}

	public void ResetMainShake() {
		m_Anim.SetBool ("CameraShake", false);
	}

	public void ShowScoreCloseBtn() {
	}
}

/// <summary>
/// Which effect an effect object plays; None for objects that are no effect.
/// </summary>
public enum EffectType {
	None,
	Explode,
	Electric,
	Lightning
}
