/*
 * Groups the callbacks waiting on one name and type until the bundle's download ends; AB then
 * replays them or fails them.
 */
using System.Collections.Generic;

using VeldaVel.Res;

namespace VeldaVel.AB
{
    public class PendingReq
    {
        public string strName;
        public bool bScene;
        public System.Type type;

        List<ResNotify> _callbacks = new List<ResNotify>();

        public void AddCallback(ResNotify notify)
        {
            _callbacks.Add(notify);
        }

        public List<ResNotify> GetCallbacks()
        {
            // Returns the live list, not a copy.
            return _callbacks;
        }
    }
}
