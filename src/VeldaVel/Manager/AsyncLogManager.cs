/*
 * Lazily created singleton holding a list of log strings. Output takes the oldest entry inside a
 * lock and returns it through ret. When the list is empty, it returns false and leaves ret
 * unchanged.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace VeldaVel.Manager
{
    public class AsyncLogManager
    {
        private static AsyncLogManager _instance;

        private readonly List<string> _logs = new List<string>();

        public AsyncLogManager()
        {
        }

        public static AsyncLogManager It
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AsyncLogManager();
                }

                return _instance;
            }
        }

        public bool Output(ref string ret)
        {
            if (_logs.Count == 0)
            {
                return false;
            }
            // The list itself is the lock object; removing index 0 keeps first-in, first-out
            // order.
            lock (_logs)
            {
                ret = _logs[0];
                _logs.RemoveAt(0);
            }
            return true;
        }
    }
}
