/// <summary>
/// A panel manager on the panel stack: MyGameManager calls Init when the panel is shown and
/// Dispose when it is hidden.
/// </summary>
public interface IManagerHandler
{
    void Init();
    void Dispose();
}
