namespace VeldaVel.Scene
{
    /// <summary>
    /// The scene's own event table, where SAnimEventHandler hands the events it has no handler
    /// for; Handle is false for an event nobody registered.
    /// </summary>
    public class SceneEventHandler : VeldaVel.TEvent.TEventHandler
    {
    }
}
