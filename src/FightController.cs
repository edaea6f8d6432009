/*
 * Holds a character's combat numbers: side, HP, defence, attack, attack range and interval, and
 * the prepare-attack flag that AnimController reads to choose the "ready" clip. The defaults are
 * 100 HP, a range of 3 and an interval of 3.
 */
using UnityEngine;


public class FightController
{
    int m_iSide;
    int m_iDefend = 0;
    
    int m_iHP = 100;
    int m_iHPMax = 100;
    int m_iAttack = 30;
    float m_fAttackRange = 3.0f;

    bool m_bPrepareAttack;
    
    float m_fAttackInterval = 3.0f;




    GameChar m_charOwner;

    public FightController()
    {
    }

    public int GetSide()
    {
        return m_iSide;
    }

    public void SetSide(int iSide)
    {
        m_iSide = iSide;
    }

    public void SetHP( int iHP )
    {
        m_iHP = iHP;
    }

    public float GetAttackRange()
    {
        return m_fAttackRange;
    }

    public void SetAttackInterval (float fInterval )
    {
        m_fAttackInterval = fInterval;
    }

    public float GetAttackInterval()
    {
        return m_fAttackInterval;
    }


    public bool IsPrepareAttack ()
    {
        return m_bPrepareAttack;
    }

    public bool IsDead()
    {
        // Only exactly 0 counts as dead; for example, SetHP(-5) leaves IsDead false.
        return m_iHP == 0;
    }

    public bool IsEnemy( FightController other)
    {
        // Any two different side numbers count as enemies.
        return ( GetSide() != other.GetSide() );
    }

    public void Init( GameChar charIn)
    {
        m_charOwner = charIn;
    }
}
