// Part of the stand-in for the game engine (the engine is not on this machine; it is not rebuilt):
// the NavMeshAgent. There is no navigation mesh: the agent walks in a straight line to its
// destination and stops there.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        float _speed = 3.5f;
        Vector3 _destination;
        bool _hasDestination;
        Vector3 _velocity = Vector3.zero;
        int _velocityFrame = -10;

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>
        /// The movement of the agent's last step over its delta time; zero once it has not moved
        /// for a frame.
        /// </summary>
        public Vector3 velocity
        {
            get { return Time.frameCount - _velocityFrame <= 1 ? _velocity : Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasDestination = true;
            return true;
        }

        internal override void EngineUpdate()
        {
            if (!_hasDestination)
            {
                _velocity = Vector3.zero;
                return;
            }
            Transform t = transform;
            Vector3 from = t.position;
            Vector3 delta = _destination - from;
            float dist = delta.magnitude;
            float step = _speed * Time.deltaTime;
            Vector3 to;
            if (dist <= step)
            {
                to = _destination;
                _hasDestination = false;
            }
            else
            {
                to = from + delta * (step / dist);
            }
            t.position = to;
            float dt = Time.deltaTime;
            _velocity = dt > 0f ? (to - from) / dt : Vector3.zero;
            _velocityFrame = Time.frameCount;
        }

        internal override void CopyFrom(Component original)
        {
            _speed = ((NavMeshAgent)original)._speed;
        }
    }
}
