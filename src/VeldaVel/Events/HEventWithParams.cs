/*
 * Event that carries the arguments given at construction alongside its name and exposes them
 * through paras.
 */
namespace VeldaVel.Events
{
    public class HEventWithParams : HEvent
    {
        private object[] _params;

        /// <summary>
        /// Called with no extra arguments, args is an empty array; an explicit null is kept as
        /// null.
        /// </summary>
        public HEventWithParams(string eventName, params object[] args)
            : base(eventName)
        {
            _params = args;
        }

        public object[] paras
        {
            get { return _params; }
        }
    }
}
