/// <summary>
/// Empty singleton with only a parameterless constructor and no state or behaviour.
/// </summary>
public class ActorManager : SingletonTemplate<ActorManager>
{
    public ActorManager() { }
}
