/*
 * Life policy that never expires and ranks 998, just under the 999 of the permanent policies. A
 * scene load switches the resource to the 180-second delay life.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class ResLifeKeepInScene : BaseResLife
    {
        public ResLifeKeepInScene(BaseRes res):base(res)
        {
        }

        public override void SetUsed()
        {
   	 	}

        public override bool IsExpired()
        {
            return false;
        }

        public override void OnLevelWasLoaded()
        {
            if (_res == null)
                return;
            _res.ChangeResLife(eResLifeType.lifetype_delay);
        }

        public override int GetPriorityValue()
        {
  		    return 998;
        }
    }
}
