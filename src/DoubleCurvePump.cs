//双弯
/// <summary>
/// Two curves back to back; a quarter turn swaps its two states, so it turns like the single line.
/// </summary>
public class DoubleCurvePump : SingleLinePump
{
    public override void Init()
    {
        base.Init();
        m_type = WaterPump.PumpType.DoubleCurve;
        CheckPumpDirType();
    }
}
