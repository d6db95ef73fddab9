/*
 * The water source piece. Its rotation is set at once instead of tweened, and a click asks the
 * game panel manager to check for a win before the base handling runs.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

//水龙头
public class StartPointPump : WaterPump.Pump
{
    private List<WaterPump.Pump> m_PumpData = new List<WaterPump.Pump>();

    public override void Init()
    {
        m_type = WaterPump.PumpType.StartPump;
        m_PumpRotateCount = 4;
        // The angle is assigned directly, so the source appears at state*90 degrees with no
        // animation.
        transform.eulerAngles = new Vector3(0, 0, m_currRotateState * 90);
        base.Init();
    }



    public override void OnClickPump(GameObject go)
    {
        Singleton<WaterPumpGamePanelManager>.Instance.CheckIfPlayerWin(true);
        base.OnClickPump(go);
    }
}
