/*
 * Wires the level-editing panel's buttons in Start. The generate button stores the parsed empty
 * count in a static field and resets the tip state. The clear button hides the images of unchosen
 * pumps. The tips button steps through the target pump list in batches of up to four, keeping its
 * position in static fields so that each press continues where the last one stopped.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelfGenUIManager : Singleton<SelfGenUIManager>
{

    public static int m_howManyEmpty = 0;
    public InputField m_emptyIF;
    public Button m_selfGen;
    public Button m_selfBack;
    public Text m_howManyPipes;
    public Button m_selfClearExtra;
    public Button m_self4PipesTips;
    bool m_hasChangeLv = false;

    private static int m_start4TipsIndex = 0;
    private static int m_length4Tips = 0;
    private static int m_currLength4Tips;
    private static bool m_4TipIsReverse = false;
    // Start is called before the first frame update
    void Start()
    {
        m_emptyIF.text = "0";
        m_selfGen.onClick.AddListener(()=> 
        {
            // Text that fails to parse leaves the previous count in place.
            if(int.TryParse(m_emptyIF.text,out int emptyCount))
            {
                m_howManyEmpty = emptyCount;
            }
            m_hasChangeLv = false;
            m_start4TipsIndex = 0;
            m_4TipIsReverse = false;
        });
        m_selfBack.onClick.AddListener(()=> 
        {
        });
        m_selfClearExtra.onClick.AddListener(()=>
        {
            WaterPump.Pump[][] pumpDatas = WPProxy.Instance.GetPumpData();
            // Walks an 8 by 6 grid of pump data, so the returned arrays must be at least that
            // size.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if(!pumpDatas[i][j].m_isChose)
                    {
                        for(int k=0;k<pumpDatas[i][j].m_Image.Length;k++)
                              pumpDatas[i][j].m_Image[k].enabled = false;
                    }
                }
            }
        });
        m_self4PipesTips.onClick.AddListener(() =>
        {
            m_length4Tips = 0;
            List<WaterPump.Pump> list = WPProxy.Instance.GetTargetPumpData();
            // The list is reversed only while the flag is false, and the generate button sets it
            // back to false.
            if (m_4TipIsReverse == false)
            {
                m_4TipIsReverse = true;
                list.Reverse();
            }
            if (list.Count == 0)
                return;

            // Batch size is the number of entries left, not counting the last one, capped at four:
            // with 10 entries and a start of 8, one entry is left, so one tip; with a start of 0,
            // nine are left, so four. When none are left the size is 0 and the loop does not run.
            m_currLength4Tips = (list.Count - 1 - m_start4TipsIndex) / 4 == 0 ? (list.Count - 1 - m_start4TipsIndex) % 4 : 4;
            // The loop stops before the last entry of the list, the faucet once it is reversed.
            while(m_start4TipsIndex < list.Count - 1 && m_length4Tips < m_currLength4Tips)
            {
                // 根据是四个一组，可能有重复的不需要的提示
               
                list[m_start4TipsIndex].Move2CurrRotateState();

                // Advancing the shared index lets the next press resume after this batch.
                m_start4TipsIndex++;
                m_length4Tips++;
            }
        });
    }
}
