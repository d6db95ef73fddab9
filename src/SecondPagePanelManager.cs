/*
 * Runs the top bar shown over other pages: a back button, a coin display and an add-coin button.
 * The add-coin button plays a rewarded video and grants 30 coins. SetData records whether the
 * battle panel is active, which decides which panels the reward pushes; Dispose clears it. Init
 * finds the children and registers the listeners once, guarded by viewFlag, so SetCoinTxt works
 * only after the first Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SecondPagePanelManager : Singleton<SecondPagePanelManager>, IManagerHandler
{
    /// <summary>
    /// This flag is read inside the reward callback, so its value when the video finishes is what
    /// counts, not its value at the click.
    /// </summary>
    bool _isBattlePanelActive;


    private Button m_backBtn;
    public Button m_addCoinBtn;
    Text m_CoinTxt;
    public Image m_newGuideAddCoinImg;

    private bool _viewFlag = false;


    public void SetData(bool pIsBattlePanelActive = false)
    {
        _isBattlePanelActive = pIsBattlePanelActive;
    }
    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }



    }

    public bool viewFlag { get => _viewFlag; set => _viewFlag = value; }

    public void FindView()
    {
        m_backBtn = transform.Find("back_Button").GetComponent<Button>();
        m_addCoinBtn = transform.Find("addCoin_Button").GetComponent<Button>();
        m_CoinTxt = transform.Find("CoinTxt").GetComponent<Text>();
        m_newGuideAddCoinImg = transform.Find("newBieGuideImage").GetComponent<Image>();
    }

    /// <summary>
    /// Needs a prior Init so that m_CoinTxt has been looked up.
    /// </summary>
    public void SetCoinTxt(int pCoins)
    {
        m_CoinTxt.text = pCoins.ToString();
    }

    public void AddEventListener()
    {
        // Back resets the score panel's replay time and replay flag so ad timing starts fresh. It
        // also stops the battle timer, then calls BacktoForward with no arguments.
        m_backBtn.onClick.AddListener(() =>
        {
            Singleton<ScoreUIPanelManager>.Instance._replayCountTime = 0;
            Singleton<ScoreUIPanelManager>.Instance._isReplay = false;
            Singleton<TimerManager>.Instance.StopTimer("OneTimeBattleTimer");

            if (Singleton<BattleUIPanelManager>.Instance.gameObject.activeSelf)//若为常规模式回退按钮点击<引导回退时，即使当前不是常规模式，也会进行回退按钮点击统计
            {
                StatisticManager.SetClickStatistic(StatisticManager._FixReturnBtn);
            }
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick);

            Singleton<MyGameManager>.Instance.BacktoForward();
        });
        m_addCoinBtn.onClick.AddListener(() =>
        {
            // Only the first matching case sends a statistic: auto mode first, then an active
            // fixed level panel, then an active battle panel. If none matches, nothing is sent.
            if(Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
                StatisticManager.SetClickStatistic(StatisticManager._DCAdBattleBtn);
            else if (Singleton<FixedLevelPanelManager>.Instance.gameObject.activeSelf)//当在选择界面时无论引导时是不是常规模式，都会统计
                StatisticManager.SetClickStatistic(StatisticManager._FixSelectAdBtn);
            else if (Singleton<BattleUIPanelManager>.Instance.gameObject.activeSelf)
                StatisticManager.SetClickStatistic(StatisticManager._FixAdBattleBtn);//若为常规模式时点击了获取金币按钮

            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.Coin);
            // Coins are granted only inside the video callback. When no rewarded video is valid,
            // the click just plays the coin sound.
            if (AdsManager.instance.isRewardedVideoValid(Singleton<MyGameManager>.Instance.adRewardId))
            {
                AdsManager.instance.rewardedVideo(Singleton<MyGameManager>.Instance.adRewardId, () =>
                 {
                     // Both branches grant 30 coins. With the battle panel active, the config
                     // panel gets an extra true and four panels are pushed together; otherwise
                     // only the config panel is pushed.
                     if (_isBattlePanelActive)
                     {
                         Singleton<MyGameManager>.Instance.ChangePlayerCoins(30);
                         Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.CoinGainConfig, null, "30", true);

                         MyGameManager.Instance.PushStackTrans(new List<Transform>
                            {
                                transform,
                                Singleton<BattleUIPanelManager>.Instance.transform,
                                Singleton<WaterPumpGamePanelManager>.Instance.transform,
                                Singleton<ConfigUIPanelManager>.Instance.transform
                            },
                            new List<PushStackType>
                            {
                                PushStackType.ChangeShowNoEffChangeStack,
                                PushStackType.ChangeShowNoEffChangeStack,
                                PushStackType.ChangeShowNoEffChangeStack,
                                PushStackType.ChangeShowNoEffChangeStack
                            });
                     }
                     else
                     {
                         Singleton<MyGameManager>.Instance.ChangePlayerCoins(30);
                         Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.CoinGainConfig, null, "30");

                         MyGameManager.Instance.PushStackTrans(new List<Transform>
                            {
                                Singleton<ConfigUIPanelManager>.Instance.transform,
                            },
                            new List<PushStackType>
                            {
                                PushStackType.ChangeShowNoEffChangeStack,
                        });
                     }


                 });
            }
        });
    }

    public void Dispose()
    {
        _isBattlePanelActive = false;
    }

}
