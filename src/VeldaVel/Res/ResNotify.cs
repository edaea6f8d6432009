/*
 * Base callback for a finished resource load. CallResNotify gives one object to every non-null
 * entry of a list and sets isLoadRet first. It logs any exception so the remaining callbacks still
 * run, and then empties the list so each callback fires only once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    public class ResNotify
    {
        //主动调用isLoadRet = true
        //主要是为了debug，加载返回有顺序时使用
        public bool isLoadRet = false;

        public BaseRes res;

        public virtual void OnResNotify(UnityEngine.Object objLoaded)
        {
        }

        public static void CallResNotify(List<ResNotify> l, UnityEngine.Object objLoaded)
        {
            for (int i = 0; i < l.Count; ++i)
            {
                try
                {
                    if (l[i] != null)
                    {
                        l[i].isLoadRet = true;
                        l[i].OnResNotify(objLoaded);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
            }
            l.Clear();
        }
    }

}
