/*
 * Defines the pipe tile kinds, their open sides as bit flags, and a base component for one grid
 * tile. Go must run first: it calls Init to compute the open sides, collects child animators and
 * images, and sets the click handler. On a click or Move2CurrRotateState, the tile rebuilds
 * m_dirType from m_type and m_currRotateState. If the water guide flag is off, it then asks the
 * game panel whether the player has won. On a win the max level goes up, and if WPProxy returns
 * target pumps, the guide points at the first one's image and clicks that pump when tapped.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace WaterPump
{
    public enum PumpType
    {
        SingleLine,
        DoubleLine,
        SingleCurve,
        DoubleCurve,
        StartPump,
        EndPump,
        None
    }

    /// <summary>
    /// Open sides of a pipe, one bit a side; a pair is the OR of its sides, so XOR with the side
    /// water came in by leaves the side it goes out by.
    /// </summary>
    public enum PumpDirType
    {
        None = 0,
        Top = 1,
        Right = 2,
        Bottom = 4,
        Left = 8,
        /// <summary>
        /// For example, TopAndBottom is 1 | 4 = 5 and LeftAndBottom is 8 | 4 = 12.
        /// </summary>
        TopAndBottom = Top | Bottom,
        LeftAndRight = Left | Right,
        TopAndLeft = Top | Left,
        TopAndRight = Top | Right,
        BottomAndRight = Bottom | Right,
        LeftAndBottom = Left | Bottom
    }
    public abstract class Pump : MonoBehaviour
    {
        public PumpType m_type;//管子的类型

        public int m_PumpRotateCount;//该管子能旋转的最大值
        public int m_currRotateState;//管子当前状态
        public int m_winRotateState;//一个正确管子的旋转类型1，2，3
        public int m_visitedRotateState;//某管子被访问过次数的最大状态值
        public int m_secondVisitCount;//倒流的次数，状态为1，2，且之前没访问过，则记下
        /// <summary>
        /// Rebuilt by CheckPumpDirType: one pair for single pipes, two for double pipes, one side
        /// for the start pump, and empty for the end pump or an unhandled state.
        /// </summary>
        public List<PumpDirType> m_dirType = new List<PumpDirType>();//该管子的出口方向
        public bool m_hasVisited;//某管子是否被访问过
        public int m_rotateVisitedCount;//某种状态下管子被访问过的次数
        public int m_hasComparedCount;//判断该管子出口方向是否与下个管子入口方向匹配
        public bool m_isChose;

        public List<int> mPath = new List<int>();

        public Dictionary<int, List<int>> m_position = new Dictionary<int, List<int>>();
        public int row;//所在管子的行
        public int column;//所在管子的列

        /// <summary>
        /// Filled by Go. Entry 0 is the image the win guide highlights.
        /// </summary>
        public Image[] m_Image;//cel子对象image引用

        /// <summary>
        /// Go appends to this list without clearing it first.
        /// </summary>
        public List<AnimatorEventInvalid> m_AnimList = new List<AnimatorEventInvalid>();

        private AnimationEvent m_AnimEvent = new AnimationEvent();


        public virtual void Init()
        {
            CheckPumpDirType();
        }
        public virtual void OnClickPump(GameObject go)
        {
            Singleton<MyAudioManager>.Instance.PlayVolumnAudio(AudioType.Other,false,true,true);

            // This base method does not change m_currRotateState; it recomputes the open sides
            // from whatever state is already set.
            CheckPumpDirType();
            //=======================================水管点击次数=======
            if (m_type != PumpType.StartPump)
            {
                // Clicks on the start pump are not counted toward the total.
                Singleton<WaterPumpGamePanelManager>.Instance.m_totalClicks++;
            }

            Singleton<BattleUIPanelManager>.Instance.SetScorePump();
            //===========================================================



            #region 3-4关以上检测通关==============
            if (!Singleton<NewBieGuidePanelManager>.Instance._hasGuideWater)//水管新手引导完毕
            {
                // On a win, the max fixed level is pre-incremented and passed to UpdateMyMaxLevel,
                // so 4 becomes 5.
                if (Singleton<WaterPumpGamePanelManager>.Instance.CheckIfPlayerWin(false))
                {
                    MyGameManager.Instance.UpdateMyMaxLevel(++MyGameManager.Instance.m_currMaxFixedLevel);

                    #region 3-4关以上通关新手引导==============================
                    List<Pump> temp = Singleton<WPProxy>.Instance.GetTargetPumpData();

                    // The guide is set up only when WPProxy returns at least one pump. Its
                    // callback clicks that pump, so a tap on the guide is forwarded to the real
                    // tile.
                    if (temp != null && temp.Count > 0)
                    {
                        Singleton<NewBieGuidePanelManager>.Instance.SetData(temp[0].m_Image[0], () =>
                        {
                            temp[0].OnClickPump(temp[0].gameObject);
                        });


                        MyGameManager.Instance.PushStackTrans(new List<Transform> { Singleton<NewBieGuidePanelManager>.Instance.transform },
                                                    new List<PushStackType> { PushStackType.ChangeStackChangeShow });
                    }

                    #endregion


                }
            }
            #endregion

        }

        /// <summary>
        /// Runs the same win check as OnClickPump, without the sound, the click count or the score
        /// update.
        /// </summary>
        public virtual void Move2CurrRotateState()
        {
            CheckPumpDirType();
            //=====================================3-4关以上检测通关===============
            if (!Singleton<NewBieGuidePanelManager>.Instance._hasGuideWater)//水管新手引导完毕
            {
                if (Singleton<WaterPumpGamePanelManager>.Instance.CheckIfPlayerWin(false))
                {
                    MyGameManager.Instance.UpdateMyMaxLevel(++MyGameManager.Instance.m_currMaxFixedLevel);


                    //=========================3-4关以上通关新手引导=============
                    List<Pump> temp = Singleton<WPProxy>.Instance.GetTargetPumpData();

                    if (temp != null && temp.Count > 0)
                    {
                        Singleton<NewBieGuidePanelManager>.Instance.SetData(temp[0].m_Image[0], () =>
                        {
                            temp[0].OnClickPump(temp[0].gameObject);
                        });

                        MyGameManager.Instance.PushStackTrans(new List<Transform> { Singleton<NewBieGuidePanelManager>.Instance.transform },
                                                    new List<PushStackType> { PushStackType.ChangeStackChangeShow });





                    }
                    
                }
            }
            
        }



        private void SetAnimCallBack(Animator m_Anim)
        {
        }
        /// <summary>
        /// Each direct child is assumed to carry an AnimatorEventInvalid, since it is used without
        /// a null check. Grandchildren are checked and skipped when they have none.
        /// </summary>
        public void Go()
        {
            Init();
            Transform tempTrans = null;
            AnimatorEventInvalid tempAnim = null;
            for (int i = 0; i < this.transform.childCount; i++)
            {
                tempTrans = this.transform.GetChild(i);
                tempAnim = tempTrans.GetComponent<AnimatorEventInvalid>();
                tempAnim.Init(m_type);
                m_AnimList.Add(tempAnim);

                for (int k = 0; k < tempTrans.childCount; k++)
                {
                    tempAnim = tempTrans.GetChild(k).GetComponent<AnimatorEventInvalid>();
                    if (tempAnim != null)
                    {
                        tempAnim.Init(m_type);
                        m_AnimList.Add(tempAnim);

                    }
                }

            }





            m_Image = this.transform.GetComponentsInChildren<Image>();

            // Assigned rather than added, so this replaces any earlier click handler on the tile.
            EventTriggerListener.Get(this.gameObject).onClick = OnClickPump;
        }

        public void CheckPumpDirType()
        {
            // Cleared first, so each call reflects only the current type and state.
            m_dirType.Clear();
            switch (m_type)
            {
                case PumpType.SingleLine:
                    // State 1 is vertical; any other value, including 0, is horizontal.
                    if(m_currRotateState == 1)
                    {
                        m_dirType.Add(PumpDirType.TopAndBottom);
                    }
                    else
                    {
                        m_dirType.Add(PumpDirType.LeftAndRight);
                    }
                        break;
                case PumpType.DoubleLine:
                    m_dirType.Add(PumpDirType.TopAndBottom);
                    m_dirType.Add(PumpDirType.LeftAndRight);
                    break;
                case PumpType.SingleCurve:
                    // States 0 to 3 turn each side a quarter clockwise: Top goes to Right, Right
                    // to Bottom, and so on. Any other state leaves no sides.
                    switch (m_currRotateState)
                    {
                        case 0:
                            m_dirType.Add(PumpDirType.TopAndRight);
                            break;
                        case 1:
                            m_dirType.Add(PumpDirType.BottomAndRight);
                            break;
                        case 2:
                            m_dirType.Add(PumpDirType.LeftAndBottom);
                            break;
                        case 3:
                            m_dirType.Add(PumpDirType.TopAndLeft);
                            break;
                        default:
                            break;
                    }
                    break;
                case PumpType.DoubleCurve:
                    // Only states 0 and 1 are handled; any other value leaves the list empty.
                    if (m_currRotateState == 0)
                    {
                        m_dirType.Add(PumpDirType.LeftAndBottom);
                        m_dirType.Add(PumpDirType.TopAndRight);
                    }
                    else if (m_currRotateState == 1)
                    {
                        m_dirType.Add(PumpDirType.TopAndLeft);
                        m_dirType.Add(PumpDirType.BottomAndRight);
                    }
                    break;
                case PumpType.StartPump:
                    // States 0 to 3 give a single outlet: Top, Left, Bottom, then Right.
                    switch (m_currRotateState)
                    {
                        case 0:
                            m_dirType.Add(PumpDirType.Top);
                            break;
                        case 1:
                            m_dirType.Add(PumpDirType.Left);
                            break;
                        case 2:
                            m_dirType.Add(PumpDirType.Bottom);
                            break;
                        case 3:
                            m_dirType.Add(PumpDirType.Right);
                            break;
                        default:
                            break;
                    }
                    break;
                // The end pump gets no sides here.
                case PumpType.EndPump:
                    break;
                default:
                    break;
            }
        }
    }
}
