//双线
/// <summary>
/// Crossing of two straight channels; it turns like the single line, with the same two states.
/// </summary>
public class DoubleLinePump : SingleLinePump
{
    public override void Init()
    {
        base.Init();
        m_type = WaterPump.PumpType.DoubleLine;
        CheckPumpDirType();
    }
}
