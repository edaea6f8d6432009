/*
 * Named channel handle over the shared Log. Print and PrintError ask IsNeedPrint first, so a
 * silenced or unknown channel skips string.Format. Print logs at Debug level and PrintError at
 * Error level.
 */
#region

using UnityEngine;

#endregion

namespace VeldaVel.Log
{
    public class Logger

    {
        private string m_name;
        public Logger(string name)
        {
            m_name = name;
        }

        public void Print(string format, params object[] args)
        {

            // The check comes first, which also triggers Log's first-time config load.
            if (!Log.Get().IsNeedPrint(m_name))
            {
                return;
            }
            var message = string.Format(format, args);
            Log.Get().Print(m_name, message, LogLevel.Debug);
        }

        public void PrintError(string format, params object[] args)
        {

            if (!Log.Get().IsNeedPrint(m_name))
            {
                return;
            }
            var message = string.Format(format, args);
            Log.Get().Print(m_name, message, LogLevel.Error);
        }  
    }
}
