/*
 * Holds three AudioSources found under this object: the object's own source plays the first clip
 * as background music, the "audioPanel" child plays cut-in effects, and the "Bg" child plays
 * overlaid effects. Clips are picked by AudioType, where value n maps to m_mp3s[n-1]. Mute flags
 * are toggled here and saved to PlayerPrefs so that MainUIPanelManager can restore them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyAudioManager : Singleton<MyAudioManager>,IManagerHandler {
	private AudioSource m_audioVolumnSource;
	private AudioSource m_audioBgSource;
	private AudioSource m_audioVolumn2Source;
	

	/// <summary>
	/// Order matters: entry 0 is the background clip, and AudioType values start at 1 and index
	/// into this list after subtracting one.
	/// </summary>
	public List<AudioClip> m_mp3s = new List<AudioClip>();

	public bool viewFlag {
		get {
			return _viewFlag;
		}

		set {
			_viewFlag = value;
		}
	}

	

	public void AddEventListener ()
	{
		
	}

	public void Dispose ()
	{
		
	}

	public void FindView ()
	{
		
	}

	public void Init ()
	{
		// This must run before any play or mute call, since those use the sources found here;
		// running it again reassigns and restarts the background clip.
		m_audioBgSource = GetComponent<AudioSource> ();
		m_audioVolumn2Source = transform.Find("Bg").GetComponent<AudioSource> ();
		m_audioVolumnSource = transform.Find("audioPanel").GetComponent<AudioSource>();

		m_audioBgSource.clip = m_mp3s [0];
		m_audioBgSource.Play ();
	}
	public void StopAllVolumn(){
		m_audioVolumnSource.Stop ();
		m_audioVolumn2Source.Stop ();
	}
	/// <summary>
	/// 单一播放(若当前插放未结束则不播)
	/// </summary>
	private int m_index ;
	private bool _viewFlag;
	public void PlayVolumnAudio(AudioType pType,bool pLoop = false,bool pActive = true,bool pIsCut = true){
		// With pIsCut false, the call is dropped while a clip is still playing; otherwise the
		// current clip is stopped first.
		if (!pIsCut) {
			if (m_audioVolumnSource.isPlaying) {
				return;
			}	
		}else{
			m_audioVolumnSource.Stop ();
		}
		m_index = (int)pType;

		// Types above the clip count are ignored; for example, Coin (13) plays only when at least
		// 13 clips are loaded.
		if (m_index < 0 || m_index > m_mp3s.Count) {
			return;
		}

		m_audioVolumnSource.clip = m_mp3s[m_index-1] ;
		m_audioVolumnSource.loop = pLoop;
		if(pActive){
			m_audioVolumnSource.Play ();
		}else{				
			m_audioVolumnSource.Stop ();
		}
	}
	/// <summary>
	/// 插放重音
	/// </summary>
	public void PlayLoopVolumnAudio(AudioType pType,bool pLoop = true,bool pActive = true){
		m_index = (int)pType;

		if (m_index < 0 || m_index > m_mp3s.Count) {
			return;
		}
		m_audioVolumn2Source.clip = m_mp3s[m_index-1] ;
		m_audioVolumn2Source.loop = pLoop;
		if(pActive){
			m_audioVolumn2Source.Play ();
		}else{				
			m_audioVolumn2Source.Stop ();
		}
	}

	public bool MuteVolumnAudio(){
		// Each effect source is flipped on its own, so they stay in step only if they started
		// equal. The saved value comes from the overlay source, while the return value comes from
		// the cut-in source.
		m_audioVolumnSource.mute = !m_audioVolumnSource.mute;
		m_audioVolumn2Source.mute = !m_audioVolumn2Source.mute;
		PlayerPrefs.SetInt ("MuteVolumn", m_audioVolumn2Source.mute ? 1 : 0);
		return m_audioVolumnSource.mute;
	}
	public bool MuteBgAudio(){
		m_audioBgSource.mute = !m_audioBgSource.mute;
		PlayerPrefs.SetInt ("MuteBg", m_audioBgSource.mute ? 1 : 0);
		return m_audioBgSource.mute;
	}
	/// <summary>
	/// This sets the state without saving it, which is how MainUIPanelManager restores the saved
	/// state.
	/// </summary>
	public void SetVolumnMute(bool pMute){
		m_audioVolumnSource.mute = pMute;
		m_audioVolumn2Source.mute = pMute;
	}
	public bool GetVolumMute(){
		return m_audioVolumnSource.mute;
	}
	public void SetBgMute(bool pMute){
		m_audioBgSource.mute = pMute;
	}
	public bool GetBgMute(){
		return m_audioBgSource.mute;
	}
}

public enum AudioType{
	PumpClick = 1,
	StopAtAimPos,
	FailClick,
	Success,
	DestoryPipe,
	LastDestoryPipe,
	FullWater,
	PipeWaterCollision,
	PipeCollision,
	Anticipation,
	PipeChange,
	Chapters,
	Coin,
	Currency,
	Explode,
	Lightning,
	Other,
	Rate,
	Robot,
	Stars,
	WaterFlow
}
