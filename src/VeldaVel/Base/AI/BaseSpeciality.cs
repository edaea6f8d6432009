/*
 * Holds per-character AI tuning values and shows them in the Unity inspector through a component.
 * In Start, BaseSpecialityB finds the GameChar on its own GameObject and keeps the speciality
 * object that character's core control returns. Edits through its properties therefore change the
 * values the AI reads. Until a speciality is found, every getter returns 0 and every setter does
 * nothing.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class BaseSpeciality
    {
        private GameChar m_owner;
        public float AttackPrepareTime = 3.0f;
        public float AttackInterval = 1.0f;
        /// <summary>
        /// AIStateWatchEnemy compares this against a roll of 1 to 98 and runs the turn-around
        /// branch when the roll is below it.
        /// </summary>
        public float WatchToWalkAround = 10.0f;
        /// <summary>
        /// Same kind of roll, tested only after the turn-around roll fails. A pass sets the trace
        /// timeout and then chases the target.
        /// </summary>
        public float WatchToTraceFactor = 30.0f;
        /// <summary>
        /// Seconds. RoundAICoreControl.GetTraceTimeOut reads it, and the watch state passes it to
        /// SetTraceTimeOut.
        /// </summary>
        public float fTraceTimeout = 2.0f;
    }

    //给编辑器使用的
    public class BaseSpecialityB : MonoBehaviour
    {
        private BaseSpeciality m_speciality = null;
        public float AttackPrepareTime
        {
            get
            {
                if (m_speciality != null)
                {
                    return m_speciality.AttackPrepareTime;
                }
                else return 0.0f;
            }
            set
            {
                if (m_speciality != null)
                {
                    m_speciality.AttackPrepareTime = value;
                }
            }
        }
        public float AttackInterval
        {
            get
            {
                if (m_speciality != null)
                {
                    return m_speciality.AttackInterval;
                }
                else return 0.0f;
            }
            set
            {
                if (m_speciality != null)
                {
                    m_speciality.AttackInterval = value;
                }
            }
        }
        public float WatchToWalkAround
        {
            get
            {
                if (m_speciality != null)
                {
                    return m_speciality.WatchToWalkAround;
                }
                else return 0.0f;
            }
            set
            {
                if (m_speciality != null)
                {
                    m_speciality.WatchToWalkAround = value;
                }
            }
        }
        public float WatchToTraceFactor
        {
            get
            {
                if (m_speciality != null)
                {
                    return m_speciality.WatchToTraceFactor;
                }
                else return 0.0f;
            }
            set
            {
                if (m_speciality != null)
                {
                    m_speciality.WatchToTraceFactor = value;
                }
            }
        }
        public float fTraceTimeout
        {
            get
            {
                if (m_speciality != null)
                {
                    return m_speciality.fTraceTimeout;
                }
                else return 0.0f;
            }
            set
            {
                if (m_speciality != null)
                {
                    m_speciality.fTraceTimeout = value;
                }
            }
        }

        public void Start()
        {
            if (m_speciality == null)
            {
                GameChar gc = GetComponent<GameChar>();
                if (gc == null) return;

                // If the core control's GetSpeciality returns null, as the CoreControl base
                // version does, the component stays unlinked.
                m_speciality = gc.GetCoreCtrl().GetSpeciality();
            }
        }
    }
}
