/*
 * Drives the end-of-level score panel, which has replay, next and close buttons. Each button hides
 * the stars, rebuilds the panel stack through MyGameManager, and loads a level or returns to a
 * level list. The panel also paces interstitial ads and reveals stars in sequence. SetData stores
 * the star count that PlayStarsIntiaEff later reveals. Init resets the stars, decides whether to
 * show an ad and starts the panel animation. _replayCountTime and _isReplay are set by the buttons
 * here and by SecondPagePanelManager's back button, and Init reads both to time the ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUIPanelManager : Singleton<ScoreUIPanelManager>, IManagerHandler
{
    private bool _viewFlag = false;


    #region 界面UI组件    
    Button m_ReplyBtn;
    Button m_NextBtn;
    GameObject m_Mask;

    /// <summary>
    /// FindView fills this list and m_starsEffList together with star1 to star3 and their
    /// StarLighting children. Each loop indexes m_starsEffList by m_starsList.Count, so it relies
    /// on the two lists staying the same length.
    /// </summary>
    List<Image> m_starsList = new List<Image>();
    List<Transform> m_starsEffList = new List<Transform>();
    /// <summary>
    /// Index of the last star revealed; -1 means none. Init resets it, and PlayStarsIntiaEff
    /// pre-increments it before each reveal.
    /// </summary>
    int m_starEffIndex = -1;
    AnimatorEventInvalid m_Effect_Light;
    public Button m_closeBtn;
    AnimatorEventInvalid m_Win_Jump;
    #endregion

    #region 逻辑需要属性
    public bool viewFlag { get => _viewFlag; set => _viewFlag = value; }

    /// <summary>
    /// Stars earned, set by SetData. PlayStarsIntiaEff shows at most this many and never more than
    /// the three found stars.
    /// </summary>
    int m_stars;

    /// <summary>
    /// Init adds this to the current battle time and compares the sum against 60 seconds to decide
    /// on an ad.
    /// </summary>
    public float _replayCountTime = 0;//重新游戏的计时
    #endregion


    //===================================是否点击了replay按钮
    private int _inertAdJumpCount = 0;

    /// <summary>
    /// Set true by replay and false by next or close. Init counts a level toward the ad counter
    /// only while it is false.
    /// </summary>
    public bool _isReplay = false;

    public void AddEventListener()
    {
        m_ReplyBtn.onClick.AddListener(() =>
        {
            // Short attempts accumulate: runs of 25 and 20 seconds leave 45. A run of 60 seconds
            // or more resets the total to 0 without adding that run.
            if (Singleton<WaterPumpGamePanelManager>.Instance._oneTimeBattleTime < 60)
            {
                _replayCountTime += Singleton<WaterPumpGamePanelManager>.Instance._oneTimeBattleTime;
            }
            else
            {
                _replayCountTime = 0;
            }

            _isReplay = true;//====================重置该bool值
            for (int i = 0; i < m_starsList.Count; i++)
            {
                m_starsList[i].gameObject.SetActive(false);
                m_starsEffList[i].gameObject.SetActive(false);
            }
            Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Chapters, false, true, true);
            MyGameManager.Instance.BacktoForward(new List<PushStackType>
            {
                PushStackType.NeitherChange,
                PushStackType.NeitherChange
            });
            // The two lists pair by index, so each of the four transforms gets the push type at
            // its position; this panel itself is pushed with NeitherChange.
            MyGameManager.Instance.PushStackTrans(new List<Transform>
            {
                Singleton<SecondPagePanelManager>.Instance.transform,
                Singleton<BattleUIPanelManager>.Instance.transform,
                Singleton<WaterPumpGamePanelManager>.Instance.transform,
                transform},
                new List<PushStackType>
                {
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.NeitherChange
                });

            // In daily challenge auto mode the level is regenerated from the challenge index and
            // login days. Otherwise a click statistic naming the current level is sent and that
            // fixed level reloads.
            if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
                Singleton<WaterPumpGamePanelManager>.Instance.SelfGenLoadLevel(Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel, Singleton<MyGameManager>.Instance._loginDays);
            else
            {
                StatisticManager.SetClickStatistic("Click:FixedScoreRefreshLevel" + Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel + "Btn:On");
                Singleton<WaterPumpGamePanelManager>.Instance.LoadLevel(Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel);
            }



        });
        m_NextBtn.onClick.AddListener(() =>
        {
            _replayCountTime = 0;
            _isReplay = false;
            for (int i = 0; i < m_starsList.Count; i++)
            {
                m_starsList[i].gameObject.SetActive(false);
                m_starsEffList[i].gameObject.SetActive(false);
            }
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick);

            MyGameManager.Instance.BacktoForward(new List<PushStackType>
            {
                PushStackType.NeitherChange,
                PushStackType.NeitherChange
            });
            MyGameManager.Instance.PushStackTrans(new List<Transform>
            {
                Singleton<SecondPagePanelManager>.Instance.transform,
                Singleton<BattleUIPanelManager>.Instance.transform,
                Singleton<WaterPumpGamePanelManager>.Instance.transform,
                transform},
                new List<PushStackType>
                {
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.ChangeStackChangeShow,
                    PushStackType.NeitherChange
                });

            if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
            {
                // Daily challenge levels stop at 5; past that, the counter is rolled back and level 5
                // is reloaded.
                if (++Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel <= 5)
                    Singleton<WaterPumpGamePanelManager>.Instance.SelfGenLoadLevel(Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel, Singleton<MyGameManager>.Instance._loginDays);
                else
                    Singleton<WaterPumpGamePanelManager>.Instance.SelfGenLoadLevel(--Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel, Singleton<MyGameManager>.Instance._loginDays);
            }
            else
            {
                // The level number is pre-incremented. If it passes the number of configured
                // levels, the increment is undone and the close handler runs. For example, with 20
                // levels and level 20 just won, it becomes 21, is set back to 20, and the panel
                // closes.
                if (++Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel <= DataFromExcelReal.levels.Count)
                    Singleton<WaterPumpGamePanelManager>.Instance.LoadLevel(Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel);
                else
                {
                    Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel--;
                    // This invokes the close listener registered below. By the time any click
                    // happens, AddEventListener has already registered all three listeners.
                    m_closeBtn.onClick.Invoke();
                }

            }




        });
        m_closeBtn.onClick.AddListener(() =>
        {
            _replayCountTime = 0;
            _isReplay = false;
            for (int i = 0; i < m_starsList.Count; i++)
            {
                m_starsList[i].gameObject.SetActive(false);
                m_starsEffList[i].gameObject.SetActive(false);
            }
            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick);


            Transform pTargetTransform;
            // Close returns to the daily challenge panel in auto mode; otherwise it goes to the
            // fixed level panel after calling SetData(false) on it. The chosen panel is pushed
            // between the second page and this panel.
            if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode)
            {
                pTargetTransform = Singleton<DailyChallengePanelManager>.Instance.transform;
            }
            else
            {
                Singleton<FixedLevelPanelManager>.Instance.SetData(false);
                pTargetTransform = Singleton<FixedLevelPanelManager>.Instance.transform;
            }

            MyGameManager.Instance.BacktoForward(new List<PushStackType>
            {
                PushStackType.NeitherChangeAndNoEff,
                PushStackType.NeitherChangeAndNoEff
            });
            MyGameManager.Instance.PushStackTrans(new List<Transform>
            {
                Singleton<SecondPagePanelManager>.Instance.transform,
                pTargetTransform,
                transform},
                new List<PushStackType>
                {
                    PushStackType.OnlyChangeShow,
                    PushStackType.OnlyChangeShow,
                    PushStackType.NeitherChangeAndNoEff
                });
        });
    }

    public void Dispose()
    {
        for (int i = 0; i < m_starsList.Count; i++)
        {
            m_starsList[i].gameObject.SetActive(false);
            m_starsEffList[i].gameObject.SetActive(false);
        }
    }

    public void FindView()
    {
        m_ReplyBtn = transform.Find("ReplyBtn").GetComponent<Button>();
        m_NextBtn = transform.Find("NextBtn").GetComponent<Button>();
        m_Mask = transform.Find("mask").gameObject;

        // Runs for i = 1, 2, 3, looking up star1, star2 and star3; each must exist with an Image
        // and a StarLighting child.
        for (int i = 1; i < 4; i++)
        {
            Image tempImg = transform.Find("star" + i).GetComponent<Image>();
            m_starsList.Add(tempImg);
            m_starsEffList.Add(tempImg.transform.Find("StarLighting"));
        }

        m_Effect_Light = transform.Find("Image/Effect_Win").GetComponent<AnimatorEventInvalid>();

        m_closeBtn = transform.Find("Image/closeButton").GetComponent<Button>();

        // The panel's own animator helper, which Init drives with the ScoreUIPanel flag.
        m_Win_Jump = transform.GetComponent<AnimatorEventInvalid>();
    }

    public void SetData(int pStars)
    {
        m_stars = pStars;
    }

    public void Init()
    {
        // FindView appends to the star lists, so running it again would give six entries and break
        // the paired indexing.
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();

            // Cleared only on the first Init; after that, the buttons own this flag.
            _isReplay = false;
        }

        m_Mask.SetActive(true);


        //关卡过12关播放
        if (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel == 12 && AdsManager.instance.isInterstitialValid(Singleton<MyGameManager>.Instance.adInertId))
        {
            AdsManager.instance.interstitialAds(Singleton<MyGameManager>.Instance.adInertId);
        }

        //===============
        if (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel > 12 && _isReplay == false)
        {
            _inertAdJumpCount++;//只有在连续点击下一关的情况下才会添加该值
        }

        Debug.Log("============================_inertAdJumpCount:" + _inertAdJumpCount);
        // Every third counted Init resets the counter and tries to show an ad; for example, three
        // Next clicks past level 12 bring it to 3. The counter resets even when no ad is ready.
        if (_inertAdJumpCount >= 3)
        {
            _inertAdJumpCount = 0;
            if (AdsManager.instance.isInterstitialValid(Singleton<MyGameManager>.Instance.adInertId))
            {
                //==================================改变广告播放时间
                AdsManager.instance.interstitialAds(Singleton<MyGameManager>.Instance.adInertId, () => { Debug.Log("+++++++++++++++++++进入了广告回调"); });
            }
        }
        else if (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel > 12 && Singleton<WaterPumpGamePanelManager>.Instance._oneTimeBattleTime + _replayCountTime >= 60)
        {
            // This branch is reached only while the counter is below three. Past level 12, an ad
            // is also shown once the current battle time plus the stored replay time reaches 60,
            // for example 45 + 20 = 65.
            if (AdsManager.instance.isInterstitialValid(Singleton<MyGameManager>.Instance.adInertId))
            {
                //==================================改变广告播放时间
                AdsManager.instance.interstitialAds(Singleton<MyGameManager>.Instance.adInertId, () => { Debug.Log("+++++++++++++++++++进入了广告回调"); });
            }
        }
        Debug.Log("+++++++++++++++++_replayCountTime:" + _replayCountTime + ";_oneTimeBattleTime" + Singleton<WaterPumpGamePanelManager>.Instance._oneTimeBattleTime);
        Debug.Log("+++++++++++++++++++ScoreUIPanelManager!!!!!!!!!!!!!!");

        // Stars and the win effect are hidden and the reveal index set back to -1. A later
        // PlayStarsIntiaEff then starts from the first star.
        for (int i = 0; i < m_starsList.Count; i++)
        {
            m_starsList[i].gameObject.SetActive(false);
            m_starsEffList[i].gameObject.SetActive(false);
        }
        m_Effect_Light.gameObject.SetActive(false);
        m_starEffIndex = -1;
        m_Win_Jump.Init(WaterPump.PumpType.None);
        m_Win_Jump.SetAnimBoolTrue("ScoreUIPanel");
    }

    public void SetFireWorkScore()
    {
        // Plays the currency sound, then initializes, shows and triggers the win effect in that
        // order.
        Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Currency, false, true, true);
        m_Effect_Light.Init(WaterPump.PumpType.None);
        m_Effect_Light.gameObject.SetActive(true);
        m_Effect_Light.SetAnimBoolTrue("firework");

    }
    public IEnumerator PlayStarsIntiaEff()
    {
        // Each call reveals one star, waits 0.3 seconds and starts a fresh coroutine for the next
        // star. With m_stars = 2, indexes 0 and 1 are shown, and the third call fails at index 2.
        // With 0 stars, the mask is hidden at once.
        if (++m_starEffIndex < m_stars && m_starEffIndex < m_starsList.Count)
        {
            m_starsList[m_starEffIndex].gameObject.SetActive(true);
            m_starsEffList[m_starEffIndex].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            // The next step runs as a new coroutine started on this object, and this one ends
            // immediately afterwards.
            StartCoroutine(PlayStarsIntiaEff());
            yield break;
        }


        // Runs once no star is left to reveal, so the mask stays on through the stars.
        m_Mask.SetActive(false);
    }


}
