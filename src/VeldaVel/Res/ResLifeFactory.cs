/*
 * Lazily created shared factory that maps an eResLifeType to a new life object bound to the given
 * resource. The never-expired, keep-in-scene, unload-ASA and to-release types each get their own
 * class. Every other value, including lifetype_delay and lifetype_none, gets ResLifeDelay.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class ResLifeFactory
    {
        private static ResLifeFactory _instance;
        public ResLifeFactory()
        {

        }

        public static ResLifeFactory It
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResLifeFactory();
                }
                return _instance;
            }
        }

        public BaseResLife CreateLifeObject(eResLifeType type, BaseRes res)
        {
            switch (type)
            {
                case eResLifeType.lifetype_neverexpired:
                    return new ResLifeNeverExpired(res);
                case eResLifeType.lifetype_keepinscene:
                    return new ResLifeKeepInScene(res);
                case eResLifeType.lifetype_unloadASA:
                    return new ResLifeUnloadASA(res);
                case eResLifeType.lifetype_torelease:
                    return new ResLifeToRelease(res);
                default:
                    return new ResLifeDelay(res);
            }
        }
    }
}
