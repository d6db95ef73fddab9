using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level select: one item per level of DataFromExcelReal.levels, with the stars saved under
/// "FixedLevel" + level. A level is open when it is the first, or when "ReadyLevel" + level or
/// "FixedLevel" + level is saved.
/// </summary>
public class FixedLevelPanelManager : Singleton<FixedLevelPanelManager>, IManagerHandler
{
    public GameObject m_levelItemPrefab;
    private Transform m_scrollView;

    private bool _viewFlag = false;
    private bool m_isAutoMode = false;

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
    /// Stores the daily challenge mode that Init applies; every caller passes false, so showing
    /// the list ends the daily challenge mode.
    /// </summary>
    public void SetData(bool pIsAutoMode)
    {
        m_isAutoMode = pIsAutoMode;
    }

    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }
        Singleton<DailyChallengePanelManager>.Instance.m_isNowAutoMode = m_isAutoMode;
        //初始化 star、lock
        for (int i = 0; i < m_scrollView.childCount; i++)
        {
            Transform pObj = m_scrollView.GetChild(i);
            int level = i + 1;
            int getStarsNum = PlayerPrefs.GetInt("FixedLevel" + level);
            bool isOpen = level == 1 || PlayerPrefs.HasKey("ReadyLevel" + level) || PlayerPrefs.HasKey("FixedLevel" + level);
            pObj.Find("name_Txt").GetComponent<Text>().text = level.ToString();
            for (int j = 1; j <= 3; j++)
            {
                pObj.Find("image_" + j + "/star" + j).gameObject.SetActive(j <= getStarsNum);
            }
            pObj.Find("lock").gameObject.SetActive(!isOpen);
            EventTriggerListener.Get(pObj.Find("bg_Image").gameObject).onClick = !isOpen ? (EventTriggerListener.VoidDelegate)null : delegate (GameObject go)
            {
                Singleton<MyAudioManager>.Instance.PlayLoopVolumnAudio(AudioType.PumpClick, false, true);
                Singleton<MyGameManager>.Instance.PushStackTrans(new List<Transform> { Singleton<SecondPagePanelManager>.Instance.transform,
                                                                                           Singleton<BattleUIPanelManager>.Instance.transform,
                                                                                           Singleton<WaterPumpGamePanelManager>.Instance.transform},null);
                Singleton<WaterPumpGamePanelManager>.Instance.LoadLevel(level);
            };
        }
    }

    /// <summary>
    /// Builds one item per level of the table, named by its level.
    /// </summary>
    public void FindView()
    {
        m_scrollView = transform.Find("Scroll View/Viewport/Content");
        for (int i = 0; i < DataFromExcelReal.levels.Count; i++)
        {
            GameObject pItem = Instantiate<GameObject>(m_levelItemPrefab, Vector3.zero, Quaternion.identity);
            pItem.transform.SetParent(m_scrollView);
            pItem.name = (i + 1).ToString();
        }
    }

    public void AddEventListener()
    {

    }

    public void Dispose()
    {
    }
}
