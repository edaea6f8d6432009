/*
 * Singleton exposing the engine plugin, which starts as the do-nothing BaseEnginePlugin.
 */
#region

using VeldaVel.Struct;

#endregion

namespace VeldaVel.Engine
{
    public class Engine : Singleton<Engine>
    {
        public BaseEnginePlugin Plugin = new BaseEnginePlugin();
    }
}
