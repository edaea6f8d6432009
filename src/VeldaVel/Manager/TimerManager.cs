using System;
using VeldaVel;
using VeldaVel.Debug;

namespace VeldaVel.Manager
{
    //! TimerID, avoid deal with original types
    public class TimerID
    {
        private long identifier_;

        public TimerID(long identifier)
        {
            this.identifier_ = identifier;
        }

        /// <summary>
        /// Sentinel id. TimerID has no == overload, so compare ids with Equals; == compares
        /// references.
        /// </summary>
        static readonly public TimerID INVALID_VALUE = new TimerID(long.MaxValue);

        /// <summary>
        /// Equality and hash both use identifier_ only, so equal ids work as dictionary keys.
        /// </summary>
        public override bool Equals(object rhs)
        {
            if (null == rhs)
                return false;
            TimerID id = rhs as TimerID;
            if (null == id)
                return false;
            return this.identifier_ == id.identifier_;
        }

        public override int GetHashCode()
        {
            return this.identifier_.GetHashCode();
        }
    }

    //timernode, fullfil link list operation 
    class TimerNode
    {
        public TimerNode(TimerHandler handler,
                            TimerID timerID, 
                            TimerNode prev, TimerNode next, 
                            long future, float interval)
        {
            this.handler_ = handler;
            // future is a DateTime tick count, in 100 ns units.
            this.future_ = new DateTime(future);
            this.interval_ = interval;
            this.timerID_ = timerID;

            this.prev_ = prev;
            this.next_ = next;
        }

        // encapsulate mem copy
        public void dispatchInfo(ref TimerNodeDispatchInfo info){
            info.handler_ = this.handler_;
            // An interval of zero or below means the timer fires once.
            info.isRecurringTimer_ = this.interval_ > 0;
            info.params_ = this._params;
        }

        // timenode needful info
        TimerHandler handler_;
        DateTime future_;
        float interval_;
        TimerID timerID_;

        TimerNode prev_;
        TimerNode next_;

        object[] _params;

        public DateTime future
        {
            set
            {
                this.future_ = value;
            }
            get
            {
                return this.future_;
            }
        }
        public float interval
        {
            get
            {
                return this.interval_;
            }
        }
        public TimerNode Prev
        {
            set
            {
                this.prev_ = value;
            }
            get
            {
                return this.prev_;
            }
        }
        public TimerNode Next
        {
            set
            {
                this.next_ = value;
            }
            get
            {
                return this.next_;
            }
        }

        // notify
        public void SetParams(object[] p){
            _params = p;
        }
    }

    class TimerNodeDispatchInfo{
        public TimerHandler handler_;
        public bool isRecurringTimer_;
        public object[] params_;
    }
}
