/// <summary>
/// Caps bear ice cube throws at ten: ThrowEnabled approves and counts a throw while below the cap,
/// and RemoveIceCube frees one slot.
/// </summary>
public class BearThrowIceCubeManager : Singleton<BearThrowIceCubeManager> {

    public int totleIceCubeNb;
    int iceCubeLimitNb = 10;

    public bool ThrowEnabled()
    {
        bool enabled = false;
        if (totleIceCubeNb < iceCubeLimitNb)
        {
            totleIceCubeNb++;
            enabled = true;
        }
        return enabled;
    }

    public void RemoveIceCube()
    {
        totleIceCubeNb--;
    }
}
