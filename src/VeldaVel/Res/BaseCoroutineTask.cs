using UnityEngine;
using System.Collections;

namespace VeldaVel.Res
{
    public class BaseCoroutineTask
    {
        protected bool _isOver = false;
        /// <summary>
        /// A subclass sets _isOver when its work is done; CoroutineDriver then starts the next task.
        /// </summary>
        public bool isOver()
        {
            return _isOver;
        }

        public virtual IEnumerator execute()
        {
            // Subclasses must override this; the base returns null, which is handed straight to
            // StartCoroutine.
            return null;
        }
    }
}
