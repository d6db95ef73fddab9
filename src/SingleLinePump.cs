/*
 * A two-state piece that flips between 0 and -90 degrees on the z axis with each click.
 * Move2CurrRotateState can also set it to its winning state, and each override ends by calling the
 * base Pump method.
 */
using DG.Tweening;
using UnityEngine;

//单线	
public class SingleLinePump : WaterPump.Pump
{
    public override void Init()
    {
        m_type = WaterPump.PumpType.SingleLine;
        m_PumpRotateCount = 2;
        // With only two states, this first relative turn is either 0 or -90 degrees.
        transform.DORotate(new Vector3(0, 0, -m_currRotateState * 90), 0.5f,RotateMode.LocalAxisAdd);
        base.Init();
    }

    public override void OnClickPump(GameObject go)
    {
        if (m_currRotateState == 0)
        {
            transform.DORotate(new Vector3(0, 0, -90), 0.5f);
            m_currRotateState = 1;
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, 0), 0.5f);
            m_currRotateState = 0;
        }
        base.OnClickPump(go);
    }

    public override void Move2CurrRotateState()
    {
        m_currRotateState = m_winRotateState;
        // Any winning state other than 0 is shown at -90 degrees.
        if (m_currRotateState == 0)
        {
            transform.DORotate(new Vector3(0, 0, 0), 0.5f);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, -90), 0.5f);
        }
        base.Move2CurrRotateState();
    }
}
