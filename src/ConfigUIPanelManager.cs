/*
 * Drives a single settings-style popup that shows one of five child panels (volume, rating,
 * rewarded ad, daily pass, coin gain). SetData only records which panel to show and how to leave
 * it. Init, which must come after SetData, looks up the children and wires the buttons on its
 * first run, then switches the panels for the stored ConfigType. Every exit path goes through
 * OncloseCallBack: the close button, the ad button when no video is ready, and the delayed rating
 * handler. OncloseCallBack reads _forceType, _configType and _coinGainInGame to decide which
 * entries MyGameManager pops and which panel transforms it pushes back. A finished rewarded video
 * grants 30 coins and re-targets this same panel as CoinGainConfig.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConfigUIPanelManager : Singleton<ConfigUIPanelManager>, IManagerHandler
{
    /// <summary>
    /// Becomes true once FindView and AddEventListener have run; Init checks it so the child lookup
    /// and the listener wiring happen only once.
    /// </summary>
    private bool _viewFlag = false;

    public bool viewFlag
    {
        get
        {
            return _viewFlag;
        }

        set
        {
            _viewFlag = value;
        }
    }

    /// <summary>
    /// Filled by FindView, so they stay null until Init has run at least once.
    /// </summary>
    private GameObject m_VolumnPanel;
    private GameObject m_RatePanel;
    private GameObject m_AdPanel;
    private GameObject m_DailyPassPanel;
    private GameObject m_CoinGainPanel;

    private Button m_closeButton;
    public Button m_adButton;
    /// <summary>
    /// One-based count of the star the player last clicked, so clicking the third toggle gives 3;
    /// it stays at -1 until the first click and is not reset when the rating panel reopens.
    /// </summary>
    public int m_currRateStar = -1;
    /// <summary>
    /// Holds the toggles ToggleStar1 to ToggleStar5 in that order, so index i is star i + 1.
    /// </summary>
    private List<Toggle> m_starsList = new List<Toggle>();
    private Button m_dailyGoButton;
    private Text m_howManyCoinsText;

    /// <summary>
    /// Written only by SetData and read by Init and OncloseCallBack; _forceType decides the close
    /// route ahead of _configType.
    /// </summary>
    private ConfigType _configType = ConfigType.None;
    private ConfigType _forceType = ConfigType.None;
    /// <summary>
    /// When non-null, a completed rewarded video runs this instead of OncloseCallBack.
    /// </summary>
    private System.Action _callBack;
    private string _msg = null;
    /// <summary>
    /// Chooses between the in-game return route, which rebuilds the battle panel chain, and the
    /// plain menu pop.
    /// </summary>
    private bool _coinGainInGame = false;

    /// <summary>
    /// The branches are tested in order, so a CoinGainInScore force type wins over any _configType.
    /// The ad reward path passes _forceType on to SetData, so a panel opened from the score screen
    /// still takes the score route after a reward. Each branch pops with BacktoForward. Some
    /// branches then rebuild the stack with PushStackTrans, giving a transform list and a
    /// PushStackType list that have the same length and order.
    /// </summary>
    private void OncloseCallBack()
    {
        if (_forceType == ConfigType.CoinGainInScore)
        {
            Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.ChangeSSNoInit });
        }
        else if (_configType == ConfigType.DailyPassConfig)
        {
            // Pops two entries, then resets FixedLevelPanelManager before pushing the fixed-level,
            // second-page and score panels. The score panel is the only one pushed with
            // ChangeStackChangeShow.
            Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.NeitherChangeAndNoEff,
                                                                                        PushStackType.NeitherChangeAndNoEff
            });
            Singleton<FixedLevelPanelManager>.Instance.SetData(false);
            Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>() { Singleton<FixedLevelPanelManager>.Instance.transform,
                                                                                     Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                     Singleton<ScoreUIPanelManager>.Instance.transform
                                                                                     },
                                                    new List<PushStackType>() {   PushStackType.NeitherChangeAndNoEff,
                                                                                  PushStackType.NeitherChangeAndNoEff,
                                                                                  PushStackType.ChangeStackChangeShow
            });
        }
        else if (_configType == ConfigType.CoinGainConfig || _configType == ConfigType.RateConfig)
        {
            // Closing the rating panel is counted as a click statistic before it shares the
            // coin-gain return path.
            if (_configType == ConfigType.RateConfig)
            {
                StatisticManager.SetClickStatistic(StatisticManager._FilterRateCloseBtn, 1f);
            }

            // Outside a game, three entries are popped. In a game, two are popped and the
            // five-entry battle chain is pushed back, with SecondPagePanelManager listed twice.
            if (!_coinGainInGame)
            {
                Debug.Log("+++++++++++++++++++++_coinGainInGame1:" + _coinGainInGame);
                Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() {PushStackType.ChangeShowNoEffChangeStack,
                                                                                            PushStackType.ChangeShowNoEffChangeStack,
                                                                                            PushStackType.ChangeShowNoEffChangeStack});
            }
            else
            {
                Debug.Log("+++++++++++++++++++++_coinGainInGame2:" + _coinGainInGame);
                Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.NeitherChangeAndNoEff,
                                                                                         PushStackType.NeitherChangeAndNoEff });
                Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>() { Singleton<FixedLevelPanelManager>.Instance.transform,
                                                                                         Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                         Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                         Singleton<BattleUIPanelManager>.Instance.transform,
                                                                                         Singleton<WaterPumpGamePanelManager>.Instance.transform
                                                                                         },
                                                new List<PushStackType>() { PushStackType.NeitherChangeAndNoEff,
                                                                            PushStackType.NeitherChangeAndNoEff,
                                                                            PushStackType.ChangeShowNoEffChangeStack,
                                                                            PushStackType.ChangeShowNoEffChangeStack,
                                                                             PushStackType.ChangeShowNoEffChangeStack
                                                });
            }
        }
        else if (_configType == ConfigType.CoinGainInGameConfig)
        {
            // Pushes the same five-entry battle chain as the in-game branch above, but first
            // resets FixedLevelPanelManager.
            Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.NeitherChangeAndNoEff,
                                                                                        PushStackType.NeitherChangeAndNoEff
            });
            Singleton<FixedLevelPanelManager>.Instance.SetData(false);
            Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>() { Singleton<FixedLevelPanelManager>.Instance.transform,
                                                                                     Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                     Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                     Singleton<BattleUIPanelManager>.Instance.transform,
                                                                                     Singleton<WaterPumpGamePanelManager>.Instance.transform
                                                                                     },
                                                    new List<PushStackType>() {   PushStackType.NeitherChangeAndNoEff,
                                                                                  PushStackType.NeitherChangeAndNoEff,
                                                                                  PushStackType.ChangeShowNoEffChangeStack,
                                                                                  PushStackType.ChangeShowNoEffChangeStack,
                                                                                  PushStackType.ChangeShowNoEffChangeStack
            });
        }
        else
        {
            // SoundConfig, AdConfig and None, and any other value not matched above, pop a single
            // entry.
            Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.ChangeShowNoEffChangeStack});
        }
    }

    public void AddEventListener()
    {
        m_closeButton.onClick.AddListener(delegate ()
        {
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick, false, true);
            OncloseCallBack();
        });
        // The statistic key depends on the daily challenge flag, which
        // DailyChallengePanelManager.Init sets to true and which nothing here clears.
        m_adButton.onClick.AddListener(delegate ()
        {
            if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
            {
                StatisticManager.SetClickStatistic(StatisticManager._DCAdBattleBtn, 1f);
            }
            else
            {
                StatisticManager.SetClickStatistic(StatisticManager._FixAdBattleBtn, 1f);
            }
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick, false, true);
            // When no rewarded video is ready, the ad button just closes the panel.
            if (AdsManager.instance.isRewardedVideoValid(Singleton<MyGameManager>.Instance.adRewardId))
            {
                AdsManager.instance.rewardedVideo(Singleton<MyGameManager>.Instance.adRewardId,
                    delegate ()
                    {
                        // The order matters: the caller's callback (or the normal close) runs
                        // first, then coins are added, then this panel is re-targeted and pushed
                        // again.
                        if (_callBack != null)
                        {
                            _callBack();
                        }
                        else
                        {
                            OncloseCallBack();
                        }
                        Singleton<MyGameManager>.Instance.ChangePlayerCoins(30);
                        // The conditional gives _forceType in both cases, so the force type
                        // carries over unchanged into the coin-gain view.
                        SetData(ConfigType.CoinGainConfig, null, "30", _coinGainInGame, _forceType == ConfigType.None ? ConfigType.None : _forceType);
                        List<Transform> pNodeList = new List<Transform>();
                        List<PushStackType> pMaxCacheList = new List<PushStackType>();

                        // In a game, the pushed chain is the close route's battle chain followed
                        // by this panel's own transform as the last entry. Otherwise only this
                        // panel is pushed.
                        if (_coinGainInGame)
                        {
                            Singleton<FixedLevelPanelManager>.Instance.SetData(false);
                            pNodeList = new List<Transform>(){Singleton<FixedLevelPanelManager>.Instance.transform,
                                                             Singleton<SecondPagePanelManager>.Instance.transform,
                                                             Singleton<SecondPagePanelManager>.Instance.transform,
                                                             Singleton<BattleUIPanelManager>.Instance.transform,
                                                             Singleton<WaterPumpGamePanelManager>.Instance.transform,
                                                             transform};
                            pMaxCacheList = new List<PushStackType>() { PushStackType.NeitherChangeAndNoEff,
                                                                        PushStackType.NeitherChangeAndNoEff,
                                                                        PushStackType.ChangeShowNoEffChangeStack,
                                                                        PushStackType.ChangeShowNoEffChangeStack,
                                                                        PushStackType.ChangeShowNoEffChangeStack,
                                                                        PushStackType.ChangeShowNoEffChangeStack};
                        }
                        else
                        {
                            pNodeList = new List<Transform>() { transform };
                            pMaxCacheList = new List<PushStackType>() { PushStackType.ChangeShowNoEffChangeStack};
                        }

                        Singleton<MyGameManager>.Instance.PushStackTrans(pNodeList, pMaxCacheList);
                    }, null);
            }
            else
            {
                OncloseCallBack();
            }
        });

        // Each toggle is renamed to its index so the one shared handler can recover it with
        // int.Parse(go.name). For example, clicking index 2 sets m_currRateStar to 3, lights
        // toggles 0 to 2, clears toggles 3 to 4 and logs "Click:FilterRateStar3Btn:On".
        for (int i = 0; i < m_starsList.Count; i++)
        {
            m_starsList[i].name = i.ToString();

            // The handler is assigned rather than added, so it replaces any earlier onClick on
            // that star.
            EventTriggerListener.Get(m_starsList[i].gameObject).onClick = delegate (GameObject go)
            {
                int index = int.Parse(go.name);
                m_currRateStar = index + 1;
                for (int j = 0; j <= index; j++)
                {
                    m_starsList[j].isOn = true;
                }

                for (int j = index + 1; j <= m_starsList.Count - 1; j++)
                {
                    m_starsList[j].isOn = false;
                }

                StatisticManager.SetClickStatistic("Click:FilterRateStar" + m_currRateStar + "Btn:On", 1f);
                // Every click starts its own delayed coroutine, and each one reads m_currRateStar
                // only after its wait.
                StartCoroutine(SetWaitRateJump());
            };
        }

        m_dailyGoButton.onClick.AddListener(delegate ()
        {
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick, false, true);
            Singleton<MyGameManager>.Instance.BacktoForward(new List<PushStackType>() { PushStackType.NeitherChange,
                                                                                        PushStackType.NeitherChange
            });
            Singleton<FixedLevelPanelManager>.Instance.SetData(false);
            Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform>() { Singleton<FixedLevelPanelManager>.Instance.transform,
                                                                                     Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                     Singleton<DailyChallengePanelManager>.Instance.transform,
                                                                                      Singleton<SecondPagePanelManager>.Instance.transform
                                                                                     },
                                                    new List<PushStackType>() {   PushStackType.NeitherChange,
                                                                                  PushStackType.NeitherChange,
                                                                                  PushStackType.ChangeStackChangeShow,
                                                                                   PushStackType.ChangeStackChangeShow
            });
        });
    }

    /// <summary>
    /// After one second the star count decides the outcome. One or two stars set IsNeverJumpRate
    /// and leave the panel open. Three or four stars close it without setting the flag. Five stars
    /// set the flag, close the panel and open packageName_Android, but only if that string is
    /// non-empty.
    /// </summary>
    private IEnumerator SetWaitRateJump()
    {
        yield return new WaitForSeconds(1);
        if (m_currRateStar <= 2)
        {
            PlayerPrefs.SetInt("IsNeverJumpRate", 1);
        }
        else if (m_currRateStar <= 4)
        {
            OncloseCallBack();
        }
        else
        {
            PlayerPrefs.SetInt("IsNeverJumpRate", 1);
            OncloseCallBack();
            if (!string.IsNullOrEmpty(Singleton<MyGameManager>.Instance.packageName_Android))
            {
                Application.OpenURL(Singleton<MyGameManager>.Instance.packageName_Android);
            }
        }
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Every path must exist under this transform; a missing child throws when .gameObject or
    /// GetComponent is called on the null result. The star list is appended to, so this relies on
    /// Init's viewFlag guard to run once.
    /// </summary>
    public void FindView()
    {
        m_VolumnPanel = transform.Find("VolumnPanel").gameObject;
        m_RatePanel = transform.Find("RatePanel").gameObject;
        m_AdPanel = transform.Find("AdPanel").gameObject;
        m_DailyPassPanel = transform.Find("DailyPassPanel").gameObject;
        m_CoinGainPanel = transform.Find("CoinGainPanel").gameObject;
        m_closeButton = transform.Find("Image/closeButton").GetComponent<Button>();
        m_adButton = transform.Find("AdPanel/adButton").GetComponent<Button>();
        for (int i = 1;i<=5;i++)
        {
            m_starsList.Add(transform.Find("RatePanel/starsPanel/ToggleStar" + i).GetComponent<Toggle>());
        }
        m_dailyGoButton = transform.Find("DailyPassPanel/goButton").GetComponent<Button>();
        m_howManyCoinsText = transform.Find("CoinGainPanel/howManyCoinsText").GetComponent<Text>();
    }

    /// <summary>
    /// Only stores values and does not touch the UI until Init runs. Parameters that are left out
    /// reset to null, false or None, so a value from a previous call is cleared unless it is passed
    /// again.
    /// </summary>
    public void SetData(ConfigType pType,System.Action pCallBack = null,string pMsg = null,bool pCoinGainInGame = false,ConfigType pForceType = ConfigType.None)
    {
        _configType = pType;
        _forceType = pForceType;
        _callBack = pCallBack;
        _msg = pMsg;
        _coinGainInGame = pCoinGainInGame;
    }

    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }

        // None has no case, so every child panel keeps whatever active state it had before.
        switch (_configType)
        {
            case ConfigType.SoundConfig:
                m_VolumnPanel.SetActive(true);
                m_RatePanel.SetActive(false);
                m_AdPanel.SetActive(false);
                m_DailyPassPanel.SetActive(false);
                m_CoinGainPanel.SetActive(false);

                m_closeButton.gameObject.SetActive(true);
                break;
            case ConfigType.RateConfig:
                m_VolumnPanel.SetActive(false);
                m_RatePanel.SetActive(true);
                m_AdPanel.SetActive(false);
                m_DailyPassPanel.SetActive(false);
                m_CoinGainPanel.SetActive(false);

                m_closeButton.gameObject.SetActive(true);
                // Clears every star each time the rating panel opens, although m_currRateStar
                // keeps its last value.
                for (int i = 0; i < m_starsList.Count;i++)
                {
                    m_starsList[i].isOn = false;
                }
                Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Rate, false, true, true);
                break;
            case ConfigType.AdConfig:
            // These three types share the ad panel and differ only in how OncloseCallBack leaves.
            case ConfigType.CoinGainInGameConfig:
            case ConfigType.CoinGainInScore:
                m_VolumnPanel.SetActive(false);
                m_RatePanel.SetActive(false);
                m_AdPanel.SetActive(true);
                m_DailyPassPanel.SetActive(false);
                m_CoinGainPanel.SetActive(false);

                m_closeButton.gameObject.SetActive(true);
                break;
            case ConfigType.DailyPassConfig:
                m_VolumnPanel.SetActive(false);
                m_RatePanel.SetActive(false);
                m_AdPanel.SetActive(false);
                m_DailyPassPanel.SetActive(true);
                m_CoinGainPanel.SetActive(false);

                m_closeButton.gameObject.SetActive(true);
                Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Rate, false, true, true);
                break;
            case ConfigType.CoinGainConfig:
                m_VolumnPanel.SetActive(false);
                m_RatePanel.SetActive(false);
                m_AdPanel.SetActive(false);
                m_DailyPassPanel.SetActive(false);
                m_CoinGainPanel.SetActive(true);

                m_closeButton.gameObject.SetActive(true);
                // With a null message the text keeps its previous value; "30" shows "You have got
                // 30 coins!".
                if(_msg != null)
                {
                    m_howManyCoinsText.text = "You have got " + _msg +" coins!";
                }
                Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Coin, false, true, true);
                break;
        }
    }

    /// <summary>
    /// Waits 1.5 seconds, then leaves through the same close route as the close button.
    /// </summary>
    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(1.5f);
        OncloseCallBack();
    }
}

/// <summary>
/// Which sub-panel the config panel shows, and so where closing it returns.
/// </summary>
public enum ConfigType
{
    None,
    SoundConfig,
    RateConfig,
    AdConfig,
    CoinGainInGameConfig,
    CoinGainInScore,
    DailyPassConfig,
    CoinGainConfig
}
