using System;
using VeldaVel;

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

    /// <summary>
    /// Wall-clock timers, fired from expire(), which the frame drivers call every frame. Due nodes
    /// are unlinked (and recurring ones put back) before their handler runs, so a handler may add
    /// timers.
    /// </summary>
    public class TimerManager
    {
        private static TimerManager _instance;

        // first node of the list, kept in firing order
        private TimerNode _head;
        private long _nextID = 0;

        public TimerManager()
        {
        }

        public static TimerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TimerManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// First fires delay seconds from now, then every interval seconds while interval > 0.
        /// </summary>
        public TimerID addTimer(TimerHandler handler, float delay, float interval, params object[] ps)
        {
            TimerID timerID = new TimerID(_nextID++);
            long future = DateTime.UtcNow.Ticks + TimeSpan.FromSeconds(delay).Ticks;
            TimerNode node = new TimerNode(handler, timerID, null, null, future, interval);
            node.SetParams(ps);
            insert(node);
            return timerID;
        }

        /// <summary>
        /// Fires every node due by the time of the call. A recurring node is rescheduled interval
        /// seconds from now, so a stalled clock fires it once, not once per missed interval.
        /// </summary>
        public void expire()
        {
            DateTime now = DateTime.UtcNow;
            TimerNodeDispatchInfo info = new TimerNodeDispatchInfo();
            while (_head != null && _head.future <= now)
            {
                TimerNode node = _head;
                remove(node);
                node.dispatchInfo(ref info);
                if (info.isRecurringTimer_)
                {
                    node.future = now.AddTicks(TimeSpan.FromSeconds(node.interval).Ticks);
                    insert(node);
                }
                info.handler_(info.params_);
            }
        }

        // after every node due no later than it, so equal times fire in the order added
        private void insert(TimerNode node)
        {
            TimerNode prev = null;
            TimerNode next = _head;
            while (next != null && next.future <= node.future)
            {
                prev = next;
                next = next.Next;
            }

            node.Prev = prev;
            node.Next = next;
            if (prev == null)
                _head = node;
            else
                prev.Next = node;
            if (next != null)
                next.Prev = node;
        }

        private void remove(TimerNode node)
        {
            if (node.Prev == null)
                _head = node.Next;
            else
                node.Prev.Next = node.Next;
            if (node.Next != null)
                node.Next.Prev = node.Prev;
            node.Prev = null;
            node.Next = null;
        }
    }
}
