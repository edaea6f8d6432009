/*
 * Named event whose name is fixed at construction and read through Name.
 */
#region


#endregion

namespace VeldaVel.Events
{
    public class HEvent
    {
        private string eventName_;

        public HEvent(string eventName)
        {
            eventName_ = eventName;
        }

        public string Name
        {
            get { return eventName_; }
        }
    }
}
