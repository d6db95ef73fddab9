/*
 * A piece with four turn states. Each click tweens it a further quarter turn clockwise over 0.5 s,
 * wrapping from the last state back to the first. Move2CurrRotateState turns it to its winning
 * state instead. Each override ends by calling the base Pump method.
 */
using DG.Tweening;
using UnityEngine;

public class SingleCurvePump : WaterPump.Pump
{
    public override void Init()
    {
        m_type = WaterPump.PumpType.SingleCurve;
        m_PumpRotateCount = 4;
        // LocalAxisAdd adds to the current rotation instead of setting it, so a piece starting in
        // state 2 turns -180 degrees from its placed angle.
        transform.DORotate(new Vector3(0, 0, -m_currRotateState * 90), 0.5f, RotateMode.LocalAxisAdd);
        base.Init();
    }

    public override void OnClickPump(GameObject go)
    {
        // State n sits at a z angle of -90*n, and a click moves to n+1. For example, state 1
        // tweens to -180 and becomes 2, while state 3 returns to 0 degrees and becomes 0.
        switch (m_currRotateState)
        {
            case 0:
                transform.DORotate(new Vector3(0, 0, -90), 0.5f);
                ++m_currRotateState;
                break;
            case 1:
                transform.DORotate(new Vector3(0, 0, -180f), 0.5f);
                ++ m_currRotateState;
                break;
            case 2:
                transform.DORotate(new Vector3(0, 0, -270), 0.5f);
                ++m_currRotateState;
                break;
            case 3:
                transform.DORotate(new Vector3(0, 0, 0), 0.5f);
                m_currRotateState = 0;
                break;

            default:
                break;
        }
        base.OnClickPump(go);
    }

    public override void Move2CurrRotateState()
    {
        // The winning state is adopted before the switch, which then tweens to -90 degrees times
        // it. A value outside 0–3 changes the state but leaves the rotation as it is.
        m_currRotateState = m_winRotateState;
        switch (m_currRotateState)
        {
            case 0:
                transform.DORotate(new Vector3(0, 0, 0), 0.5f);
                break;
            case 1:
                transform.DORotate(new Vector3(0, 0, -90), 0.5f);
                break;
            case 2:
                transform.DORotate(new Vector3(0, 0, -180f), 0.5f);
                break;
            case 3:
                transform.DORotate(new Vector3(0, 0, -270), 0.5f);
                break;

            default:
                break;
        }
        base.Move2CurrRotateState();
    }
}
