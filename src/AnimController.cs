/*
 * Picks and plays a character's looping state clip each frame from its state, movement and fight
 * flags, and defers to one-shot clips played through the SuperAnimController it owns. Init must
 * run before Update, because it caches the owner's Animation and its fight, move and state
 * controllers, and GetStateAnim reads the last three without null checks. Each update, UpdateAnim
 * ranks the current state, maps it to a clip name and calls PlayStateAnim only when the state or
 * the loop clip changed; then the inner controller updates. PlayAnim and SAnimCall_PlayAnim reset
 * the remembered state so the state clip is chosen again once the one-shot ends.
 */
using UnityEngine;

using VeldaVel.Anim;


public class AnimController
{
	/// <summary>
	/// None is only a reset marker: GetStateAnim never returns it, so setting _stateAction to None
	/// makes the next comparison in UpdateAnim differ.
	/// </summary>
	private enum enumStateAnim
	{
		StateAnim_None,
		StateAnim_Idle,
		StateAnim_AttackIdle,
		StateAnim_Walking,
		StateAnim_Running,
		StateAnim_Dead,
		StateAnim_BeAttackFreeze,
		StateAnim_BeAttackRaise,
		StateAnim_Stun,
		StateAnim_LoopAction
	}

    public const float DEFAULT_ANIM_FADETIME = 0.3f;

    ///////////////////////////////////////////////////////////////////////////////////////////////
    /// 实体类变量

    private GameChar m_charOwner;
    private Animation m_anim;
    private FightController m_fight;
    private MoveController m_move;
    private Game.CharState.StateController m_state;

    ///////////////////////////////////////////////////////////////////////////////////////////////
    /// 私有成员

    private bool _bFreezeAnim = false;

    /// <summary>
    /// Name of the last clip passed to PlayStateAnim, or null after a reset; UpdateAnim compares it
    /// with the loop clip name to spot a changed loop action.
    /// </summary>
    private string _oldStateAction = null;
    /// <summary>
    /// Any non-empty name here overrides every other state; an empty string or null falls back to
    /// the normal states.
    /// </summary>
    private string m_strLoopStateAction = "";
    private enumStateAnim _stateAction = enumStateAnim.StateAnim_None;
    private string _idleAnimName = null;
    /// <summary>
    /// Init sets this from whether a "ready" clip exists; while false, a character preparing to
    /// attack gets the Idle state instead.
    /// </summary>
    private bool _bHasAttackIdleAnim = true;
    private SuperAnimController _controller = new SuperAnimController();
    /// <summary>
    /// While false, UpdateAnim leaves the current clip alone.
    /// </summary>
    private bool _bEnableUpdateStateAction = true;


    ///////////////////////////////////////////////////////////////////////////////////////////////

    public void SetFreezeAnim(bool bFreeze)
    {
        // Returns early so that OnStartFreeze and OnEndFreeze run only on a real change.
        if (_bFreezeAnim == bFreeze)
            return;

        _bFreezeAnim = bFreeze;
        if (bFreeze)    OnStartFreeze();
        else            OnEndFreeze();
    }


    /// <summary>
    ///   获取当前角色是否正在播放动作(非待机动作)
    /// </summary>
    /// <returns></returns>
    public bool IsActionPlaying()
    {
        if (_controller.IsOnceAnimPlaying())
            return true;

        return false;
    }


    public SuperAnimController GetController()
    {
        return _controller;
    }

    public void Init(GameChar charIn)
    {
        _stateAction = enumStateAnim.StateAnim_None;
        m_charOwner = charIn;
        m_anim = charIn.GetAnimation();
        m_fight = charIn.GetFightCtrl();
        m_move = charIn.GetMoveCtrl();
        m_state = charIn.GetStateCtrl();
        _controller.Init(charIn);

        if (m_anim != null)
        {
            // The Animation indexer yields null for a clip name it doesn't have.
            _bHasAttackIdleAnim = m_anim["ready"] != null;
        }
    }

    public void Clear()
    {
        GetController().Clear();
        m_anim = null;
    }

    private string GetIdleAnimName()
    {
        if(_idleAnimName == null)
        {
            return "standby";
        }
        return this._idleAnimName;
    }

    /// <summary>
    /// The checks run in priority order: loop action, hit freeze, stun, moving (running or
    /// walking), attack prepare, then idle; for example, a stunned character that is also moving
    /// gets Stun.
    /// </summary>
    private enumStateAnim GetStateAnim()
    {
		if(!string.IsNullOrEmpty(m_strLoopStateAction))
		{
			return enumStateAnim.StateAnim_LoopAction;
		}

        if (m_state.IsState(Game.CharState.enumCharState.CharState_BeAttackFreeze))
        {
            return enumStateAnim.StateAnim_BeAttackFreeze;
        }
        else if (m_state.IsState(Game.CharState.enumCharState.CharState_Stun))
        {
            return enumStateAnim.StateAnim_Stun;
        }
        else if (m_move.IsMoving())
        {
            if (m_move.IsRunning())
            {
                return enumStateAnim.StateAnim_Running;
            }
            else
            {
                return enumStateAnim.StateAnim_Walking;
            }
        }
        else if (m_fight.IsPrepareAttack() && _bHasAttackIdleAnim)
        {
            return enumStateAnim.StateAnim_AttackIdle;
        }
        else
        {
            return enumStateAnim.StateAnim_Idle;
        }
    }

    public void Update()
    {

        

        // While frozen, neither the state choice nor the inner controller advances.
        if (_bFreezeAnim) return;

        UpdateAnim();
        this._controller.Update();
    }


    private void UpdateAnim()
    {
        // After Clear this returns at once, but Update still calls _controller.Update.
        if (m_anim == null) 
            return;

        // 如果单次动作正在播放，则退出
        if (_controller.IsOnceAnimPlaying())
        {
            return;
        }

        // 无动作变动, 不作处理
        if (!_bEnableUpdateStateAction)
        {
            return;
        }
        
        enumStateAnim state = GetStateAnim();
        if (state == _stateAction)
        {
            // An unchanged state is skipped, except a loop action whose name changed; for example,
            // with "dance" looping, SetLoopStateAnim("spin") keeps the state LoopAction, but
            // "dance" differs from "spin", so the new clip plays.
            if(state != enumStateAnim.StateAnim_LoopAction|| _oldStateAction == m_strLoopStateAction)
            {
                
                    return;
               
            }
        }
        
        _stateAction = state;

        if (state == enumStateAnim.StateAnim_LoopAction)
        {
            // When the state switches to LoopAction and the loop name matches the last clip passed
            // to PlayStateAnim, nothing new is played.
            if (m_strLoopStateAction == _oldStateAction)
            {
                return;
            }
        }

        string strAnimName;
        switch (state)
        {
            case enumStateAnim.StateAnim_Idle:
                strAnimName = GetIdleAnimName();
                break;

            case enumStateAnim.StateAnim_AttackIdle:
                strAnimName = "ready";
                break;

            // Walking and running share the "run" clip.
            case enumStateAnim.StateAnim_Running:
            case enumStateAnim.StateAnim_Walking:
                strAnimName = "run";
                break;

            case enumStateAnim.StateAnim_BeAttackFreeze:
                strAnimName = "abs";
                break;

            case enumStateAnim.StateAnim_Dead:
                strAnimName = "death";
                break;

		    case enumStateAnim.StateAnim_LoopAction:
			    strAnimName = m_strLoopStateAction;
                break;

            case enumStateAnim.StateAnim_Stun:
                strAnimName = "faint";
                break;

            default:
                strAnimName = GetIdleAnimName();
                break;
        }

        // Recorded before playing, so the next update's loop comparison sees this name.
        _oldStateAction = strAnimName;

        _controller.PlayStateAnim(strAnimName);
    }

    public void PlayAnim(string strAnim, float fTime = 0)
    {
        // Resetting to None makes the next UpdateAnim, after the one-shot ends, play the state
        // clip again, since GetStateAnim never returns None; forgetting the last state clip lets a
        // loop action play again too.
        this._controller.PlayAnim(strAnim, fTime);

        // 强制更新一次状态动作
        this._stateAction = enumStateAnim.StateAnim_None;
        this._oldStateAction = null;
    }

    public void SAnimCall_PlayAnim(string anim, float fTime)
    {
        // Same reset as PlayAnim, but the clip goes through the controller's SAnimCall_PlayAnim.
        _controller.SAnimCall_PlayAnim(anim, fTime);

        // 强制更新一次状态动作
        _stateAction = enumStateAnim.StateAnim_None;
        _oldStateAction = null;
    }


    public void SetLoopStateAnim(string strAnim)
    {
		// Takes effect on the next UpdateAnim; an empty string ends the loop action.
		m_strLoopStateAction = strAnim;
    }

    public void OnStartFreeze()
    {
        if (m_anim == null) return;

        // Disabling the Animation component stops the clips from advancing, and OnEndFreeze turns
        // it back on.
        m_anim.GetComponent<Animation>().enabled = false;
    }

    public void OnEndFreeze()
    {
        if (m_anim == null) return;

        m_anim.GetComponent<Animation>().enabled = true;
    }
}
