using UnityEngine;
using System.Collections;

namespace VeldaVel.Res
{
    public class BaseCoroutineTask
    {
        private bool _isOver = false;
        /// <summary>
        /// Nothing in this class ever sets _isOver, so the flag stays false unless it is set
        /// elsewhere.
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
