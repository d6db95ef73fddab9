using UnityEngine;

//出水口
public class EndPointPump : WaterPump.Pump
{
    /// <summary>
    /// The outlet only faces its way, like the faucet: water may reach it from any side.
    /// </summary>
    public override void Init()
    {
        m_type = WaterPump.PumpType.EndPump;
        m_PumpRotateCount = 4;
        transform.eulerAngles = new Vector3(0, 0, m_currRotateState * 90);
        base.Init();
    }
}
