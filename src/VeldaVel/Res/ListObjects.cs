/*
 * Wraps a public queue of free objects for callers to reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    public class ListObjects
    {
        //列表
        public Queue<object> frees = new Queue<object>();
    }
}
