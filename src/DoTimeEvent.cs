/// <summary>
/// Contract for time-driven objects: pause or resume them, interrupt them, and rescale their time.
/// </summary>
public interface DoTimeEvent
{
    void Pause(bool pause);
    void Interrupt();
    void SetTimeScale(float timeScale);
}
