/*
 * Runs the in-game battle HUD: it finds its UI children by path, wires the button handlers, and
 * shows the pump score as a liquid fill plus one to three visible stars. Init must run before
 * anything touches the cached views, because FindView fills them only on the first Init call. Two
 * paid tools share one flow. When coins are short and no guide is running, the tool either shows a
 * one-time coin guide or opens a coin config panel, rearranging panels through MyGameManager's
 * stack calls. Otherwise it plays explode or lightning animations on pumps taken from WPProxy and
 * deducts coins.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleUIPanelManager : Singleton<BattleUIPanelManager>, IManagerHandler
{
    private Text m_WhichLevelTxt;
    private Button m_NextBtn;
    private Button m_ForeBtn;
    private InputField m_JumpInputField;
    private Button m_JumpBtn;

    public Text m_totalSolutionTxt;
    public Text m_whichSolutionTxt;

    public Button m_RecordBtn;
    public InputField m_whichHardInputField;

    public Button m_removeNoUse;
    public Button m_show4Tips;

    private Image m_Bg;
    private Image m_score_liquid;

    /// <summary>
    /// Index 0 is used for the 4x6 sheet layout and index 1 for every other layout, so SetBg needs
    /// at least two entries.
    /// </summary>
    public System.Collections.Generic.List<Sprite> m_bgSprites = new System.Collections.Generic.List<Sprite>();

    /// <summary>
    /// FindView fills this with star1 to star3 in order, and SetStarDarkByCount hides entries from
    /// the end of the list.
    /// </summary>
    private System.Collections.Generic.List<Image> m_stars = new System.Collections.Generic.List<Image>();

    /// <summary>
    /// Where in the target pump path the next tips batch starts. It begins at 1 so pumps[index - 1]
    /// exists for ComparePipe, and it keeps advancing across clicks because nothing in this class
    /// resets it.
    /// </summary>
    public int m_start4TipsIndex = 1;


    /// <summary>
    /// How many pumps the current tips click has lit so far; it is reset to 0 at the start of each
    /// click.
    /// </summary>
    private int m_length4Tips;
    /// <summary>
    /// Planned batch size for the current tips click, from 0 to 4.
    /// </summary>
    private int m_currLength4Tips;

    /// <summary>
    /// Set on every tips click and checked first, so a click is ignored while it is true. Only Init
    /// clears it in this class.
    /// </summary>
    public bool _isNowLightning;
    int m_currGetStar;

   

    /// <summary>
    /// Backing field for viewFlag, which keeps FindView and AddEventListener to a single run so
    /// stars and listeners are not added twice.
    /// </summary>
    bool _viewFlag;

    /// <summary>
    /// True once the remove tool has fired on this level. It blocks a second use and also lets the
    /// next button act even with zero clicks; SetResetExplode clears it.
    /// </summary>
    bool m_hasExplode;

    public bool _isNowShakingCmr;

    /// <summary>
    /// Set by the guide callback just before it simulates a tool click, so that click skips the
    /// coin check and the charge. The same click clears it again.
    /// </summary>
    bool _isNowNewBieGuide;

    public void SetWhichLevelTxt(int level)
    {
        m_WhichLevelTxt.text = "LEVEL " + level;
    }

    public void SetBg()
    {
        // SetNativeSize resizes the image to the chosen sprite's pixel size, so the two background
        // sprites may differ in size.
        if (Singleton<WPProxy>.Instance.m_isSheet4X6)
        {
            m_Bg.sprite = m_bgSprites[0];
        }
        else
        {
             m_Bg.sprite = m_bgSprites[1];
        }
        m_Bg.SetNativeSize();
    }

    /// <summary>
    /// May be called repeatedly: the view lookup and listener wiring happen only on the first call,
    /// while the two animation flags are reset on every call.
    /// </summary>
    public void Init()
    {
        if (viewFlag == false)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }
        _isNowLightning = false;
        _isNowShakingCmr = false;

		Debug.Log("+++++++++++++++++++++BattleUIPanelManager");

        // Each guide not yet shown schedules its own coroutine, so both can be queued from one
        // Init call.
        if (Singleton<NewBieGuidePanelManager>.Instance._hasGuide4TipsTrans == false)
        {
            StartCoroutine(SetNewBieGuide(m_show4Tips,true));
        }
        if (Singleton<NewBieGuidePanelManager>.Instance._hasGuideExplode == false)
        {
            StartCoroutine(SetNewBieGuide(m_removeNoUse,true));
        }
    }

    /// <summary>
    /// Waits 1.5 seconds, optionally raises and saves the max fixed level, then has the guide panel
    /// highlight the target button. Its callback marks the guide as active and invokes the button's
    /// click, so the tool handler runs once without a coin check or charge. Finally it pushes the
    /// guide panel onto the panel stack.
    /// </summary>
    System.Collections.IEnumerator SetNewBieGuide(Button pTarget,bool pAdd)
    {
        yield return new WaitForSeconds(1.5f);

        // With pAdd true and m_currMaxFixedLevel at 5, the new value is 6. Init always passes
        // true, so when both guides are pending the level rises by two.
        Singleton<MyGameManager>.Instance.m_currMaxFixedLevel = pAdd == true ? (Singleton<MyGameManager>.Instance.m_currMaxFixedLevel + 1) : Singleton<MyGameManager>.Instance.m_currMaxFixedLevel;
        Singleton<MyGameManager>.Instance.UpdateMyMaxLevel(Singleton<MyGameManager>.Instance.m_currMaxFixedLevel);
        Singleton<NewBieGuidePanelManager>.Instance.SetData(pTarget.image,
            delegate
            {
                _isNowNewBieGuide = true;
                pTarget.onClick.Invoke();
            },
            true);
        Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform> { Singleton<NewBieGuidePanelManager>.Instance.transform  },
            new System.Collections.Generic.List<PushStackType> { PushStackType.ChangeStackChangeShow });
    }

    /// <summary>
    /// Star count from the last SetScorePump call; it is 0 until that method first runs.
    /// </summary>
    public int GetCurrGetStar{
        get
        {
            return m_currGetStar;
        }
    }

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
    /// Maps the score fraction to stars using strict thresholds: above 2/3 gives 3 stars, above 1/3
    /// gives 2, and anything else gives 1. For example, 0.5 gives 2 stars and hides index 2, while
    /// exactly 2/3 still gives only 2 stars.
    /// </summary>
    public void SetScorePump()
    {
        float temp = Singleton<WaterPumpGamePanelManager>.Instance.GetMyScorePersent();
        m_score_liquid.fillAmount = temp;

        if (temp > (1f / 3f) * 2f)
        {
            m_currGetStar = 3;
            SetStarDarkByCount(2);

        }else if (temp > 1f / 3f)
        {
            m_currGetStar = 2;
            SetStarDarkByCount(1);
        }
        else
        {
            m_currGetStar = 1;
            SetStarDarkByCount(0);
        }
    }


    /// <summary>
    /// count is the index of the last star to keep, and every star after it is hidden. Count 0
    /// hides indices 2 and 1. This method only hides stars, so ResetStar is needed to show them
    /// again, and counts outside 0 to 2 do nothing.
    /// </summary>
    void SetStarDarkByCount(int count)
    {
        if(count < 0 || count > 2)
        {
            return;
        }
        for (int i = m_stars.Count - 1; i > count; i--)
        {
            m_stars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows all stars and fills the liquid to full, undoing what SetScorePump hides.
    /// </summary>
    public void ResetStar()
    {
        for (int i = 0; i < m_stars.Count; i++)
        {
            m_stars[i].gameObject.SetActive(true);
        }
        m_score_liquid.fillAmount = 1f;
    }

    /// <summary>
    /// The path strings must match the prefab hierarchy exactly. Transform.Find returns null for a
    /// missing child, and the chained GetComponent then throws.
    /// </summary>
    public void FindView()
    {
        m_WhichLevelTxt = transform.Find("topPanel/WhichLevelText").GetComponent<Text>();

        m_NextBtn = transform.Find("bottomPanel/Jump2NextButton").GetComponent<Button>();
        m_ForeBtn = transform.Find("bottomPanel/Jump2ForeButton ").GetComponent<Button>();

        m_JumpInputField = transform.Find("bottomPanel/JumpInputField").GetComponent<InputField>();
        m_JumpBtn = transform.Find("bottomPanel/Jump2Button").GetComponent<Button>();

        m_totalSolutionTxt = transform.Find("bottomPanel/howManySolutionTxt").GetComponent<Text>();
        m_whichSolutionTxt = transform.Find("bottomPanel/whichSolutionTxt ").GetComponent<Text>();
        m_removeNoUse = transform.Find("bottomPanel/clearNoUsePump").GetComponent<Button>();
        m_show4Tips = transform.Find("bottomPanel/tips4Pumps").GetComponent<Button>();

        m_Bg = transform.Find("bgImage").GetComponent<Image>();

        m_score_liquid = transform.Find("topPanel/score_liquid").GetComponent<Image>();
        m_RecordBtn = transform.Find("bottomPanel/RecordButton").GetComponent<Button>();
        m_whichHardInputField = transform.Find("bottomPanel/whichHardInputField").GetComponent<InputField>();

        // i runs from 1 to 3 and builds paths like topPanel/image_1/star1, so each call appends
        // three stars. That is why Init guards this method with viewFlag.
        for (int i = 1; i < 4; i++)
        {
            m_stars.Add(transform.Find("topPanel/image_" + i + "/star" + i).GetComponent<Image>());
        }

    }

    public void SetResetExplode()
    {
        m_hasExplode = false;
    }

    /// <summary>
    /// Each call adds another listener to every button, so this must run only once per instance;
    /// Init ensures that.
    /// </summary>
    public void AddEventListener()
    {
        // Reloads the current level. The click is ignored when no clicks have been made and the
        // remove tool has not fired, since the board is then unchanged.
        m_NextBtn.onClick.AddListener(() =>
        {
            if (m_hasExplode == false && Singleton<WaterPumpGamePanelManager>.Instance.m_totalClicks == 0)
            {
                return;
            }

            if (Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode == false)
            {
                StatisticManager.SetClickStatistic(
                    StatisticManager._FixRefreshBtn, 1f);
            }

            // Clearing m_hasExplode lets the remove tool be used again on the reloaded level.
            SetResetExplode();

            Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Chapters, false, true, true);

            {
                // In auto mode the daily challenge level is regenerated from its level number and
                // the login-day count instead of reloading m_CurrLevel.
                if(Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode == true)
                {
                    Singleton<WaterPumpGamePanelManager>.Instance.SelfGenLoadLevel(Singleton<DailyChallengePanelManager>.Instance.m_currDailyChallengeLevel, 
                        Singleton<MyGameManager>.Instance._loginDays);
                }
                else
                {
                    Singleton<WaterPumpGamePanelManager>.Instance.LoadLevel(Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel);
                }
            }

        });

        // Remove tool costing 50 coins: it explodes every pump that is present, not chosen and has
        // an image.
        m_removeNoUse.onClick.AddListener(() =>
        {
            // A coin shortage is checked only outside a guide click. The path taken depends on
            // whether the _hasGuideAdTrans key exists, so the coin guide shows once ever and later
            // shortages open the config panel.
            if (_isNowNewBieGuide == false && Singleton<MyGameManager>.Instance.PlayerCoins < 50)
            {
                if (!UnityEngine.PlayerPrefs.HasKey("_hasGuideAdTrans"))
                {
                    UnityEngine.PlayerPrefs.SetInt("_hasGuideAdTrans", 0);

                    Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                    { 
                        PushStackType.NeitherChangeAndNoEff, 
                        PushStackType.NeitherChangeAndNoEff,
                        PushStackType.NeitherChangeAndNoEff} );

                    Singleton<NewBieGuidePanelManager>.Instance.SetData(Singleton<SecondPagePanelManager>.Instance.m_newGuideAddCoinImg,
                            delegate
                            {
                                Singleton<SecondPagePanelManager>.Instance.SetData(true);
                                Singleton<SecondPagePanelManager>.Instance.m_addCoinBtn.onClick.Invoke();
                            }, false);

                    Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform> 
                        { Singleton<SecondPagePanelManager>.Instance.transform, 
                            Singleton<BattleUIPanelManager>.Instance.transform, 
                            Singleton<WaterPumpGamePanelManager>.Instance.transform,
                            Singleton<NewBieGuidePanelManager>.Instance.transform},
                        new System.Collections.Generic.List<PushStackType> {
                            PushStackType.ChangeShowNoEffChangeStack, 
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack});
                }else
                {
                    // The config panel's callback rebuilds the stack with the second page, this
                    // panel and the game panel. It is registered before the stack calls below it,
                    // which show the config panel.
                    Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.CoinGainInGameConfig,
                        delegate
                        {
                            Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                            { 
                                PushStackType.NeitherChangeAndNoEff,
                                PushStackType.NeitherChangeAndNoEff});

                            Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform>
                            {
                                Singleton<SecondPagePanelManager>.Instance.transform,
                                transform,
                                Singleton<WaterPumpGamePanelManager>.Instance.transform
                            }, new System.Collections.Generic.List<PushStackType>
                            {
                                PushStackType.NeitherChangeAndNoEff,
                                PushStackType.NeitherChangeAndNoEff,
                                PushStackType.NeitherChangeAndNoEff
                            });
                        }, "30", true);

                    Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                        {
                            PushStackType.NeitherChangeAndNoEff, 
                            PushStackType.NeitherChangeAndNoEff, 
                            PushStackType.NeitherChangeAndNoEff});

                    Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform>
                    {
                        Singleton<SecondPagePanelManager>.Instance.transform,
                        transform,
                        Singleton<WaterPumpGamePanelManager>.Instance.transform,
                        Singleton<ConfigUIPanelManager>.Instance.transform
                    }, new System.Collections.Generic.List<PushStackType>
                    {
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack,
                             PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack
                    });
                }
                // A shortage neither charges coins nor sets m_hasExplode, so the tool stays usable
                // once coins are added.
                return;
            }

            if (m_hasExplode == true)
                return;
            // Set before the scan, so the tool counts as used for this level even when no pump
            // qualifies and no coins are taken.
            m_hasExplode = true;

            WaterPump.Pump[][] pumps = Singleton<WPProxy>.Instance.GetPumpData();
            bool _show = false;
            for (int j = 0; j < pumps.Length; ++j)
            {
                for (int k = 0; k < pumps[j].Length; ++k)
                {
                    if (pumps[j][k] != null && pumps[j][k].m_isChose == false && pumps[j][k].m_Image != null)
                    {
                        _show = true;
                        // Plays every Explode animation on a qualifying pump, not just the first
                        // one.
                        for (int l = 0; l < pumps[j][k].m_AnimList.Count; ++l)
                        {
                            if (pumps[j][k].m_AnimList[l].m_effType == EffectType.Explode)
                            {
                                pumps[j][k].m_AnimList[l].PlayExplodeAnim();

                            }
                        }
                    }
                }
            }

            // Coins are deducted only when at least one pump qualified and this is not a guide
            // click. A guide click instead just clears the guide flag.
            if (!_isNowNewBieGuide)
            {
                if (_show)
                {
                    StatisticManager.SetClickStatistic(
                       "Click:FixedRemoveTool" + Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel + "Btn:On", 1f);
                    Singleton<MyGameManager>.Instance.ChangePlayerCoins(-50);
                }
            }
            else
            {
                _isNowNewBieGuide = false;
            }
        });

        m_show4Tips.onClick.AddListener(() =>
        {
            // The flag is set before any other check. Clicks that return early, such as a coin
            // shortage or an empty path, still leave it true, so later clicks do nothing until
            // Init runs again.
            if (_isNowLightning == true)
                return;
            _isNowLightning = true;

            // The tips tool costs 25 coins, and a shortage goes through the same guide-or-config
            // flow as the remove tool.
            if (_isNowNewBieGuide == false && Singleton<MyGameManager>.Instance.PlayerCoins < 25)
            {
                if (!UnityEngine.PlayerPrefs.HasKey("_hasGuideAdTrans"))
                {
                    UnityEngine.PlayerPrefs.SetInt("_hasGuideAdTrans", 0);

                    Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                    { PushStackType.NeitherChangeAndNoEff, PushStackType.NeitherChangeAndNoEff,PushStackType.NeitherChangeAndNoEff });


                    Singleton<NewBieGuidePanelManager>.Instance.SetData(Singleton<SecondPagePanelManager>.Instance.m_newGuideAddCoinImg,
                        delegate
                        {
                            Singleton<SecondPagePanelManager>.Instance.SetData(true);
                            Singleton<SecondPagePanelManager>.Instance.m_addCoinBtn.onClick.Invoke();
                        }, false);

                    Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform>
                        { Singleton<SecondPagePanelManager>.Instance.transform,
                            Singleton<BattleUIPanelManager>.Instance.transform,
                            Singleton<WaterPumpGamePanelManager>.Instance.transform,
                                Singleton<NewBieGuidePanelManager>.Instance.transform},
                        new System.Collections.Generic.List<PushStackType> {
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack,
                            PushStackType.ChangeShowNoEffChangeStack});
                }
                else
                {
                    Singleton<ConfigUIPanelManager>.Instance.SetData(ConfigType.CoinGainInGameConfig,
                    delegate
                    {
                        Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                            {
                                PushStackType.NeitherChangeAndNoEff, PushStackType.NeitherChangeAndNoEff
                            });

                        Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform>
                        {
                            Singleton<SecondPagePanelManager>.Instance.transform,
                            transform,
                            Singleton<WaterPumpGamePanelManager>.Instance.transform
                        }, new System.Collections.Generic.List<PushStackType>
                        {
                            PushStackType.NeitherChangeAndNoEff,
                            PushStackType.NeitherChangeAndNoEff,
                            PushStackType.NeitherChangeAndNoEff
                        });
                    }, "30", true);

                    Singleton<MyGameManager>.Instance.BacktoForward(new System.Collections.Generic.List<PushStackType>
                    {
                        PushStackType.NeitherChangeAndNoEff,
                        PushStackType.NeitherChangeAndNoEff,
                        PushStackType.NeitherChangeAndNoEff
                    });

                    Singleton<MyGameManager>.Instance.PushStackTrans(new System.Collections.Generic.List<Transform>
                    {
                        Singleton<SecondPagePanelManager>.Instance.transform,
                        transform,
                        Singleton<WaterPumpGamePanelManager>.Instance.transform,
                        Singleton<ConfigUIPanelManager>.Instance.transform
                    }, new System.Collections.Generic.List<PushStackType>
                    {
                        PushStackType.ChangeShowNoEffChangeStack,
                        PushStackType.ChangeShowNoEffChangeStack,
                        PushStackType.ChangeShowNoEffChangeStack,
                        PushStackType.ChangeShowNoEffChangeStack
                    });
                }
                return;
            }


            m_length4Tips = 0;

            System.Collections.Generic.List<WaterPump.Pump> pumps = Singleton<WPProxy>.Instance.GetTargetPumpData();
            // A null or empty path returns before any lighting or charge.
            if (pumps == null || pumps.Count == 0)
                return;
            // Let remaining be Count - 1 - m_start4TipsIndex, which is 3 or less when the division
            // is 0. For Count 10 and a start of 1, remaining is 8, 8/4 is 2, so the batch is 4.
            // For Count 5 and a start of 1, remaining is 3, giving a batch of 3. For Count 5 and a
            // start of 4, remaining is 0, so the batch is 0 and nothing lights.
            m_currLength4Tips = ((pumps.Count - 1 - m_start4TipsIndex) / 4) == 0 ? (pumps.Count - 1 - m_start4TipsIndex) % 4 : 4;
            // Keeping the index at Count - 2 or below guarantees that pumps[index + 1] exists for
            // ComparePipe. The loop also stops when the batch is full or it reaches a null pump.
            while (m_start4TipsIndex <= pumps.Count - 2 && m_length4Tips < m_currLength4Tips && pumps[m_start4TipsIndex] != null)
            {
                    Debug.Log("=====================得到的m_start4TipsIndex：" + m_start4TipsIndex + ";" +
                        "m_length4Tips" + m_length4Tips);

                // Start and end pumps are skipped without being counted, but the index still moves
                // past them.
                if (pumps[m_start4TipsIndex].m_type != WaterPump.PumpType.StartPump &&
                        pumps[m_start4TipsIndex].m_type != WaterPump.PumpType.EndPump)
                {
                    // The first pump of a batch must pass ComparePipe against both neighbours.
                    // After one pump is counted, the following pumps are taken without that check.
                    // For example, with Count 10 and a start of 1, if pump 1 fails and pump 2
                    // passes, pumps 2 to 5 light up and the next click starts at 6.
                    if ((Singleton<WaterPumpGamePanelManager>.Instance.ComparePipe(pumps[m_start4TipsIndex - 1], pumps[m_start4TipsIndex],
                    pumps[m_start4TipsIndex + 1]) && m_length4Tips == 0) || m_length4Tips != 0)
                    {

                        // Only the pump's first Electric animation plays, and it is given all of
                        // that pump's Lightning animations. The break stops any further Electric
                        // animations.
                        for (int k = 0; k < pumps[m_start4TipsIndex].m_AnimList.Count; ++k)
                        {
                            if (pumps[m_start4TipsIndex].m_AnimList[k].m_effType == EffectType.Electric)
                            {
                                System.Collections.Generic.List<AnimatorEventInvalid> temp = new System.Collections.Generic.List<AnimatorEventInvalid>();
                                for (int l = 0; l < pumps[m_start4TipsIndex].m_AnimList.Count; ++l)
                                {
                                    if (pumps[m_start4TipsIndex].m_AnimList[l].m_effType == EffectType.Lightning)
                                    {
                                        temp.Add(pumps[m_start4TipsIndex].m_AnimList[l]);
                                    }
                                }

                                pumps[m_start4TipsIndex].m_AnimList[k].PlayCommonLightingAnim(temp, pumps[m_start4TipsIndex]);

                                break;
                            }
                        }

                        // A pump is counted even if it has no Electric animation to play.
                        ++m_length4Tips;
                    }
                }

                // The index advances for every pump examined, so the next click continues after
                // the last pump inspected rather than the last one lit.
                ++m_start4TipsIndex;

            }

            if (!_isNowNewBieGuide)
            {
                // The charge depends on the planned batch length, not on m_length4Tips. A click is
                // charged 25 coins even if nothing was lit, as long as m_currLength4Tips is not 0.
                if (m_currLength4Tips != 0)
                {
                    StatisticManager.SetClickStatistic(
                    "Click:FixedShowTool" + Singleton<WaterPumpGamePanelManager>.Instance.m_CurrLevel + "Btn:On", 1f);
                    Singleton<MyGameManager>.Instance.ChangePlayerCoins(-25);
                }
            }
            else
            {
                // The guide's free click only clears the flag, so the next click is charged
                // normally.
                _isNowNewBieGuide = false;
            }
        });
    }

    /// <summary>
    /// Does nothing. Listeners added by AddEventListener stay attached.
    /// </summary>
    public void Dispose()
    {

    }

}
