/// <summary>
/// Empty singleton with no state and no behaviour.
/// </summary>
public class EffectManager : SingletonTemplate<EffectManager>
{
    public EffectManager() { }
}
