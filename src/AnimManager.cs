/*
 * Steps through a sequence of pumps one at a time and starts each pump's animations. Init loads
 * the animator list and sets the index to 0. Each Move2NextAnimator call asks
 * WaterPumpGamePanelManager for the pump at the current index and its fore and next states. It
 * then mirrors or rotates the pump's child transforms by type and state, sets one animator bool on
 * every AnimatorEventInvalid of that pump, and handles the water-flow sound. The index, both
 * states and the water-flow flag persist between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimManager : Singleton<AnimManager> {

	private List<Animator> m_Anim = new List<Animator>();
	private List<AnimatorEventInvalid> m_CurrAnimator = new List<AnimatorEventInvalid>();
	/// <summary>
	/// Index of the next pump to fetch; Init sets it to 0 and each Move2NextAnimator call advances
	/// it by one.
	/// </summary>
	public int m_CurrAnimIndex;
	/// <summary>
	/// -10 is the reset value; if GetNextAnimDir leaves both states at -10, Move2NextAnimator
	/// returns without animating.
	/// </summary>
	private int m_foreWinState = -10, m_nextWinState = -10;
	private WaterPump.Pump m_currPump;
	private string m_targetAnimName;
	private bool m_isShowObjActive;
	/// <summary>
	/// Set while the water-flow sound has been started, so PlayWaterFlowAudio does not start it
	/// again; only the EndPump case clears it.
	/// </summary>
	private bool m_isPlayingWaterFlow;

	public void Init() {
		m_Anim = Singleton<WPProxy>.Instance.GetAnimData();
		m_CurrAnimIndex = 0;
	}

	public void Move2NextAnimator() {
		m_foreWinState = -10;
		m_nextWinState = -10;
		m_currPump = null;
		m_CurrAnimator = new List<AnimatorEventInvalid>();
		m_isShowObjActive = false;
		// The post-increment passes the current index and advances it, so the next call asks for
		// the following pump.
		m_currPump = Singleton<WaterPumpGamePanelManager>.Instance.GetNextAnimDir(m_CurrAnimIndex++, out m_foreWinState, out m_nextWinState);
		m_CurrAnimator = m_currPump == null ? null : m_currPump.m_AnimList;
		// && binds tighter than ||, so this returns when both states are still -10, or when there
		// is no pump, or when it has no animator list.
		if(m_foreWinState == -10 && m_nextWinState == -10 || m_currPump == null || m_CurrAnimator == null) {
			return;
		}
		m_targetAnimName = string.Empty;
		switch(m_currPump.m_type) {
			case WaterPump.PumpType.SingleLine:
				// Only states 1 and 4 keep the child unmirrored; any other state flips child 0 on
				// x, and both paths use bool "11".
				if(m_foreWinState == 1 || m_foreWinState == 4) {
					m_targetAnimName = "11";
				}else {
					m_currPump.transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
					m_targetAnimName = "11";
				}
			break;
			case WaterPump.PumpType.SingleCurve:
				// With fore 2 and next 3 the difference is -1, and with fore 4 and next 1 it is 3;
				// both rotate child 0 by 90 degrees and flip it on y before using "31".
				if(m_foreWinState - m_nextWinState == -1 || m_foreWinState - m_nextWinState == 3) {
					m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 90);
					m_currPump.transform.GetChild(0).localScale = new Vector3(1, -1, 1);
					m_targetAnimName = "31";
				}else {
					m_targetAnimName = "31";
				}
			break;
			case WaterPump.PumpType.DoubleLine:
				// The rotate state swaps which fore states need child 0 rotated or child 1
				// mirrored, so every fore state maps to "211" or "222" for both rotations.
				if(m_currPump.m_currRotateState == 0) {
					if(m_foreWinState == 4) {
						m_targetAnimName = "211";
					}else if(m_foreWinState == 1) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, -90);
						m_targetAnimName = "222";
					}else if(m_foreWinState == 2) {
						m_currPump.transform.GetChild(1).localScale = new Vector3(-1, 1, 1);
						m_targetAnimName = "211";
					}else if(m_foreWinState == 3) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, -90);
						m_currPump.transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
						m_targetAnimName = "222";
					}
				}else {
					if(m_foreWinState == 4) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, -90);
						m_currPump.transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
						m_targetAnimName = "222";
					}else if(m_foreWinState == 1) {
						m_targetAnimName = "211";
					}else if(m_foreWinState == 2) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, -90);
						m_targetAnimName = "222";
					}else if(m_foreWinState == 3) {
						m_currPump.transform.GetChild(1).localScale = new Vector3(-1, 1, 1);
						m_targetAnimName = "211";
					}
				}
			break;
			case WaterPump.PumpType.DoubleCurve:
				if(m_currPump.m_currRotateState == 0) {
					if(m_foreWinState == 1) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 90);
						m_currPump.transform.GetChild(0).localScale = new Vector3(1, -1, 1);
						m_targetAnimName = "411";
					}else if(m_foreWinState == 2) {
						m_targetAnimName = "411";
					}else if(m_foreWinState == 3) {
						m_targetAnimName = "422";
					}else if(m_foreWinState == 4) {
						m_currPump.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, 180);
						m_currPump.transform.GetChild(1).localScale = new Vector3(1, 1, 1);
						m_targetAnimName = "422";
					}
				}else {
					if(m_foreWinState == 1) {
						m_currPump.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, 180);
						m_currPump.transform.GetChild(1).localScale = new Vector3(1, 1, 1);
						m_targetAnimName = "422";
					}else if(m_foreWinState == 2) {
						m_currPump.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 90);
						m_currPump.transform.GetChild(0).localScale = new Vector3(1, -1, 1);
						m_targetAnimName = "411";
					}else if(m_foreWinState == 3) {
						m_targetAnimName = "411";
					}else if(m_foreWinState == 4) {
						m_targetAnimName = "422";
					}
				}
			break;
			case WaterPump.PumpType.StartPump:
				m_targetAnimName = "51";
			break;
			case WaterPump.PumpType.EndPump:
				// Makes SetAnimBoolTrue rescale and activate each end-pump object before setting
				// "win".
				m_isShowObjActive = true;
				m_targetAnimName = "win";
				Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.WaterFlow, false, false);
				// Cleared so that a later pump can start the water-flow sound again through
				// PlayWaterFlowAudio.
				m_isPlayingWaterFlow = false;
				Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Robot, false);
			break;
		}
		// Stays empty when the fore state matches none of the branches, and then no animator bool
		// is set.
		if(!string.IsNullOrEmpty(m_targetAnimName)) {
			for(int i = 0; i < m_CurrAnimator.Count; i++) {
				m_CurrAnimator[i].SetAnimBoolTrue(m_targetAnimName, m_isShowObjActive);
			}
		}
		PlayWaterFlowAudio(m_currPump.m_type);
	}

	/// <summary>
	/// Starts the water-flow sound only for pipe types and only once until the EndPump case clears
	/// the flag; start and end pumps never start it.
	/// </summary>
	private void PlayWaterFlowAudio(WaterPump.PumpType pType) {
		if(m_isPlayingWaterFlow) {
			return;
		}
		if(pType != WaterPump.PumpType.StartPump && pType != WaterPump.PumpType.EndPump) {
			m_isPlayingWaterFlow = true;
			Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.WaterFlow, true, true);
		}
	}
}
