/*
 * Tracks five daily challenges. Each one is stored as a comma string in m_ChallengeList, and the
 * list is saved to PlayerPrefs key MyChallengeResult joined with ';'. Init loads the saved list,
 * or seeds it if empty, then fills each scroll row: entries with three fields are playable, and
 * two-field entries are shown locked. Clicking a playable row records the level and its reward of
 * level × 10 coins, pushes the battle panels and loads the level. CheckIfUpgradeMaxLevel and
 * UpdateMyChallengeResult then raise m_maxPassedLevel and unlock the next entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengePanelManager : Singleton<DailyChallengePanelManager>, IManagerHandler
{
    /// <summary>
    /// Set to true by Init; ConfigUIPanelManager reads it to pick the ad statistic key.
    /// </summary>
    public bool m_isNowAutoMode = false;
    private Transform m_scrollView;
    /// <summary>
    /// Entries are "level,stars,coins" when unlocked and "level,0" when locked.
    /// </summary>
    public List<string> m_ChallengeList = new List<string>();
    /// <summary>
    /// One-based, so entry m_currDailyChallengeLevel - 1 in the list is the current challenge.
    /// </summary>
    public int m_currDailyChallengeLevel = 0;
    public int m_maxPassedLevel = 0;
    public int m_currRewardCoins = 0;

    /// <summary>
    /// Overwrites the current entry with its stars and a reward of level × 10. It unlocks the next
    /// entry only when the current level equals m_maxPassedLevel and is below 5. For example, level
    /// 2 with 3 stars and max 2 writes "2,3,20" and then "3,0,0".
    /// </summary>
    public void UpdateMyChallengeResult(int stars)
    {
        Debug.Log("+++++++++++++++m_currDailyChallengeLevel:" + m_currDailyChallengeLevel + ";m_maxPassedLevel:" + m_maxPassedLevel);

        if (m_currDailyChallengeLevel > m_ChallengeList.Count)
        {
            return;
        }
        string pStr = m_currDailyChallengeLevel.ToString() + "," + stars.ToString() + "," + (m_currDailyChallengeLevel*10).ToString();
        m_ChallengeList[m_currDailyChallengeLevel - 1] = pStr;
        if (m_currDailyChallengeLevel < 5 && m_currDailyChallengeLevel == m_maxPassedLevel)
        {
            m_ChallengeList[m_currDailyChallengeLevel] = (m_currDailyChallengeLevel + 1) + ",0,0";
        }
        ConcatResults();
    }

    /// <summary>
    /// An out-of-range level counts as already collected. Otherwise the result is true whenever the
    /// stars field is not "0", so "3,0,0" gives false and "2,3,20" gives true.
    /// </summary>
    public bool CheckIfAlreadyGetCoins(int pLevel)
    {
        if (pLevel<1 || pLevel > m_ChallengeList.Count)
        {
            return true;
        }
        string pStr = m_ChallengeList[pLevel - 1];
        string[] strs = pStr.Split(',');
        Debug.Log("====================m_ChallengeList[pLevel - 1]:" + strs[1]);
        return strs[1] != "0" ? true : false;
    }

    /// <summary>
    /// Every entry is followed by ';', so the saved string ends with one; GetMyChallengeResult
    /// drops the resulting empty piece.
    /// </summary>
    public void ConcatResults()
    {
        string pStr = string.Empty;
        for (int i = 0; i < m_ChallengeList.Count; i++)
        {
            pStr += m_ChallengeList[i] + ";";
        }
        PlayerPrefs.SetString("MyChallengeResult", pStr);
    }

    public void GetMyChallengeResult()
    {
        string pStr = PlayerPrefs.GetString("MyChallengeResult");
        // A missing or empty key leaves the in-memory list unchanged.
        if (string.IsNullOrEmpty(pStr))
        {
            return;
        }
        string[] strs = pStr.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        m_ChallengeList.Clear();
        for (int i = 0; i < strs.Length; i++)
        {
            m_ChallengeList.Add(strs[i]);
        }
    }

    public void CheckIfUpgradeMaxLevel()
    {
        // Raises the maximum by one only when the current level is the one right after it, capped
        // at 5. With max 1, playing level 2 raises it to 2; replaying level 1 changes nothing.
        if (m_maxPassedLevel < 5 && m_maxPassedLevel == m_currDailyChallengeLevel - 1)
        {
            m_maxPassedLevel++;
        }
    }

    /*  
    * 判断canvas上ui是否已经被挂载
    */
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

    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }
        m_isNowAutoMode = true;

        GetMyChallengeResult();
        // Seeds "1,0,0" (unlocked) and "2,0" through "5,0" (locked) and saves them at once.
        if (m_ChallengeList.Count == 0)
        {
            string pStr = null;
            for (int i = 0; i < 5;i++)
            {
                if (i == 0)
                {
                    pStr = (i + 1).ToString() + ",0,0";
                }
                else
                {
                    pStr = (i + 1).ToString() + ",0";
                }
                m_ChallengeList.Add(pStr);
            }
            ConcatResults();
        }
        //初始化 star、reward
        for (int i = 0; i < m_scrollView.childCount; i++)
        {
            Transform pObj = m_scrollView.GetChild(i);
            if (pObj != null)
            {
                string[] strs = m_ChallengeList[i].Split(',');//0当前关卡数,1通关星数,2得到的金币数
                pObj.Find("name_Txt").GetComponent<Text>().text = "Challenge " + strs[0];
                int level = -1;
                int.TryParse(strs[0],out level);
                int getStarsNum = -1;
                int.TryParse(strs[1], out getStarsNum);
                // If the stars field does not parse, getStarsNum is 0, so no star is lit. Stars
                // above the count are not turned off here.
                for (int j = 1;j<=getStarsNum;j++)
                {
                    pObj.Find("image_" + j + "/star"+j).gameObject.SetActive(true);
                }
                if (strs.Length == 3)
                {
                    if (getStarsNum == 0)
                    {
                        // Each unlocked row with no stars sets the maximum to its level minus one,
                        // so the last such row wins.
                        m_maxPassedLevel = level - 1;
                        pObj.Find("checkmark_Image").gameObject.SetActive(false);
                        pObj.Find("reward_Txt").gameObject.SetActive(true);
                        pObj.Find("reward_Txt").GetComponent<Text>().text = (level*10).ToString();
                    }
                    else
                    {
                        pObj.Find("checkmark_Image").gameObject.SetActive(true);
                        pObj.Find("reward_Txt").gameObject.SetActive(false);
                    }
                    pObj.Find("mask").gameObject.SetActive(false);
                    pObj.Find("lock").gameObject.SetActive(false);

                    Transform pArrowTrans = pObj.Find("bg_Image");
                    if (pArrowTrans != null)
                    {
                        // The child is renamed to its level so the click handler can parse it
                        // back. On a later Init it is no longer found as "bg_Image", so the
                        // handler set the first time stays in place.
                        pArrowTrans.name = level.ToString();
                        EventTriggerListener.Get(pArrowTrans.gameObject).onClick = delegate (GameObject go)
                        {
                            Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick, false, true);
                            Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform> { Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                                       Singleton<BattleUIPanelManager>.Instance.transform,
                                                                                                       Singleton<WaterPumpGamePanelManager>.Instance.transform},null);
                            m_currDailyChallengeLevel = int.Parse(go.name);
                            StatisticManager.SetClickStatistic("Click:Challenge" + m_currDailyChallengeLevel + "Btn:On", 1f);
                            // The reward is level × 10, matching the coin field written by
                            // UpdateMyChallengeResult.
                            m_currRewardCoins = m_currDailyChallengeLevel * 10;
                            Debug.Log("+++++++++++++++m_currDailyChallengeLevel:" + m_currDailyChallengeLevel + ";MyGameManager.Instance._loginDays:" + Singleton<MyGameManager>.Instance._loginDays);
                            Singleton<WaterPumpGamePanelManager>.Instance.SelfGenLoadLevel(m_currDailyChallengeLevel, Singleton<MyGameManager>.Instance._loginDays);
                        };
                    }
                }
                else
                {
                    pObj.Find("checkmark_Image").gameObject.SetActive(false);
                    Text pRewardTxt = pObj.Find("reward_Txt").GetComponent<Text>();
                    pRewardTxt.gameObject.SetActive(true);
                    pObj.Find("mask").gameObject.SetActive(true);
                    pObj.Find("lock").gameObject.SetActive(true);
                    // The reward text is set only when the level parsed, but the fallback of 0 is
                    // not -1, so it is written even when the level field does not parse.
                    if (level != -1) pRewardTxt.text = (level * 10).ToString();
                }
            }
        }
    }

    public void FindView()
    {
        m_scrollView = transform.Find("Scroll View/Viewport/Content");
    }

    public void AddEventListener()
    {

    }

    public void Dispose()
    {
    }
}
