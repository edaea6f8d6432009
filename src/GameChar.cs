/*
 * Builds a game character from separate controller objects for movement, animation, fight, skills,
 * state, operations, effects and sound. Init creates them and registers the character with
 * CharacterManager, and Update then ticks them each frame in a fixed order. A core controller that
 * drives behaviour is added afterwards by one of the GameChar_*Init or ChangeTo*Core methods.
 * Awake adds a child "modelroot" transform. ChangeModel swaps the visual model, measures it and
 * tells listeners. An optional ICharOwner receives init, update, skill and death callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VeldaVel.Manager;
using VeldaVel.Base.AI;
using VeldaVel.Sound;
using VeldaVel.Skill;
using VeldaVel.Char;
using VeldaVel.Base.Oper;
using VeldaVel.Events;
using VeldaVel.Base.Effect;
using VeldaVel.Util;
using Game.CharState;

public partial class GameChar : MonoBehaviour {
	/// <summary>
	/// Set by InitControls; Update and LateUpdate return early until then, so the controllers they
	/// call exist.
	/// </summary>
	bool m_bInit = false;

	IsRendered m_isRendered = null;

	/// <summary>
	/// Starts true, so a character with no rendered model sends OnCharOutRender on its first Update
	/// after Init.
	/// </summary>
	private bool m_bLastRendered = true;

	/// <summary>
	/// Taken from the shared static counter in Init by pre-increment, so the first character gets 1
	/// and the next gets 2. It stays -1 until Init runs.
	/// </summary>
	public int nInstantID = -1;
	static int nInstantIDAlloced = 0;

	public bool m_bSetTag = true;

	public int m_iModelID = 2;

	public string strModelName = string.Empty;
	
	/// <summary>
	/// Created in Awake and exposed only through the read-only modelRoot property.
	/// </summary>
	Transform _modelRoot = null; // do not modify it directly
	public Transform tranModel = null;

	Bounds m_modelBounds;
	/// <summary>
	/// ChangeModel sets this to the bounds' extents.y, half the bounds height: a mesh spanning y 0
	/// to 2 gives 1.
	/// </summary>
	float m_modelHeight;

	int m_iCharType = 0;

	bool _bEnableAnimateAlways = true;

	/// <summary>
	/// Keyed by name, and each value is updated every frame by UpdateAttachs; Attach replaces an
	/// entry and Detach removes it.
	/// </summary>
	Dictionary<string, BaseCharAttach> _attachs = new Dictionary<string, BaseCharAttach>();

	protected CharacterController		m_controller = null;

	private MoveController				m_ctrlMove = null;
	private AnimController				m_ctrlAnim = null;
	private CoreControl					m_ctrlCore = null;
	private FightController			m_ctrlFight = null;
	private SkillController			m_ctrlSkill = null;
	private StateController			m_ctrlState = null;
	private OperController				m_ctrlOper = null;
	private EffectController			m_ctrlEffect = null;
	private SoundController			m_ctrlSound = null;

	ICharOwner							m_charOwner = null;

	/// <summary>
	/// Per-character dispatcher for OnModelChanged, OnCharInRender and OnCharOutRender.
	/// </summary>
	EventDispatcher m_eventd = new EventDispatcher();

	CharNodes					_nodes = new CharNodes();

	public GameChar()
	{

	}

	public bool bEnableAnimateAlways
	{
		// Applies at once through SetAnimAlways, but that only acts when the value is true, so
		// setting false leaves the current culling type as it is.
		set{
			_bEnableAnimateAlways = value;
			SetAnimAlways();
		}
		get{return _bEnableAnimateAlways;}
	}

	public bool bIsRendered
	{
		// False until ChangeModel has found a renderer and attached IsRendered to it.
		get{
			if(m_isRendered == null){
                return false;
			}
			return m_isRendered.bIsRendered;
		}
	}

	public Transform modelRoot
	{
		get{return _modelRoot;}
	}

	public int charType
	{
		set{m_iCharType = value;}
		get{return m_iCharType;}
	}

	public float modelHeight
	{
		set{m_modelHeight = value;}
		get{return m_modelHeight;}
	}

	public EventDispatcher eventd
	{
		get{return m_eventd;}
	}

	public CharacterController	GetCharacterController() {return m_controller;}
	public Transform			    GetTransform() {return transform;}
	public Animation			    GetAnimation ()
	{
		// Reads Animation from the model's root object only, and returns null while no model is
		// set.
		if (tranModel != null)
		{
			return tranModel.GetComponent<Animation>();
		}

		return null;
	}
	public MoveController		GetMoveCtrl() {return m_ctrlMove;}
	public AnimController		GetAnimCtrl() {return m_ctrlAnim;}
	public FightController	GetFightCtrl() {return m_ctrlFight;}
	public CoreControl		    GetCoreCtrl() {return m_ctrlCore;}
	public SkillController	GetSkillCtrl() {return m_ctrlSkill;}
	public StateController	GetStateCtrl() {return m_ctrlState;}
	public OperController		GetOperCtrl() {return m_ctrlOper;}
	public EffectController	GetEffectCtrl() {return m_ctrlEffect;}
	public SoundController		GetSoundCtrl() {return m_ctrlSound;}
	public Transform		    GetModel() {return tranModel;}

	public CharNodes Nodes()
	{
		return _nodes;
	}

	public void	SetCharOwner(ICharOwner o)
	{
		m_charOwner = o;
	}

	public	ICharOwner GetCharOwner()
	{
		return m_charOwner;
	}

	/// <summary>
	/// Must run before Update does anything. It builds the controllers before calling the owner's
	/// OnInitOver, so the owner can use them; the core controller is set up later.
	/// </summary>
	public	void	Init()
	{
		nInstantID = ++nInstantIDAlloced;

		InitControls();

		//owner ini my self
		if(m_charOwner == null){
			return;
		}

		m_charOwner.OnInitOver();
	}

	void	InitControls()
	{
		m_bInit = true;

		if(m_bSetTag){
			gameObject.tag = "GameChar";
		}

		// An existing CharacterController is destroyed and the field left null, so
		// GetCharacterController returns null after Init.
		m_controller = GetComponent<CharacterController>();
		if (m_controller)
		{
			Destroy(m_controller);
			m_controller = null;
		}

		m_ctrlMove	= new MoveController();
		m_ctrlAnim	= new AnimController();

		m_ctrlFight	= new FightController();
		m_ctrlSkill	= new SkillController();

		m_ctrlState = new StateController();

		m_ctrlOper  = new OperController();

		m_ctrlEffect = new EffectController();
		m_ctrlSound  = new SoundController();

		m_ctrlAnim.Init(this);
		m_ctrlMove.Init(this);

		m_ctrlFight.Init(this);

		m_ctrlSkill.Init(this);

		m_ctrlState.Init(this);

		m_ctrlOper.Init(this);

		m_ctrlEffect.Init(this);

		// The sound controller takes the GameObject rather than this character.
		m_ctrlSound.Init(gameObject);

		_nodes.Init(this);

		// Paired with RemoveChar in OnDestroy.
		CharacterManager.Instance.AddChar(this);
	}
	
	// this character is player or player's copy
	public void			GameChar_InitRole()
	{
		// Needs Init first, because the fight controller is used. Sets HP to 1000 and attack
		// prepare time to 0.
		m_ctrlCore	= new RoleCoreControl();
		m_ctrlCore.Init(this, AIState.enumAIState.AIState_RoleIdle);

		m_ctrlFight.SetHP(1000);

		m_ctrlCore.GetSpeciality().AttackPrepareTime = 0.0f;

	}
	
	// this character is monster for adventure rpg
	public void			GameChar_ARPG_InitAI()
	{
		// Starts idle with WatchEnemy as the combat state, a 2-second trace timeout and a 5-second
		// attack interval, on side 1.
		m_ctrlCore = new AICoreControl();
		m_ctrlCore.Init(this, AIState.enumAIState.AIState_Idle);

		AICoreControl core = m_ctrlCore as AICoreControl;
		if (core != null) {
			core.SetCombatState(AIState.enumAIState.AIState_WatchEnemy);
			core.SetTraceTimeOut(2.0f);

			m_ctrlFight.SetAttackInterval (5.0f);
		}

		m_ctrlFight.SetSide(1);
	}
	
	// this character is idler or adventurer of rpg
	public void			GameChar_RRPG_Init()
	{
		// Round-based core starting and fighting in RAIState_Idle, side 1, with move speed 16.
		m_ctrlCore = new RoundAICoreControl();
		m_ctrlCore.Init(this, AIState.enumAIState.RAIState_Idle);

		RoundAICoreControl core = m_ctrlCore as RoundAICoreControl;
		if (core != null) {
			core.SetCombatState(AIState.enumAIState.RAIState_Idle);
		}

		m_ctrlFight.SetSide(1);

		GetMoveCtrl().SetMoveSpeed(16.0f, 0);
	}
	
	/// <summary>
	/// Runs the same steps as GameChar_RRPG_Init.
	/// </summary>
	public void			GameChar_RRPGAI_Init()
	{
		m_ctrlCore = new RoundAICoreControl();
		m_ctrlCore.Init(this, AIState.enumAIState.RAIState_Idle);

		RoundAICoreControl core = m_ctrlCore as RoundAICoreControl;
		if (core != null) {
			core.SetCombatState(AIState.enumAIState.RAIState_Idle);
		}

		m_ctrlFight.SetSide(1);

		GetMoveCtrl().SetMoveSpeed(16.0f, 0);
	}

	void Awake()
	{
		// Runs before Init, so modelRoot exists before any model is loaded.
		CreateCustomTransforms();
	}

	void Start()
	{
	}

	void CreateCustomTransforms()
	{
		GameObject go = new GameObject();
		_modelRoot = go.transform;
		_modelRoot.name = "modelroot";
		_modelRoot.parent = transform;
		_modelRoot.localPosition = Vector3.zero;
		_modelRoot.localRotation = Quaternion.identity;
		_modelRoot.localScale = Vector3.one;
	}

	public	void	NotifyEventCharCreated()
	{
	}

	public void	OnDestroy()
	{
		// Dereferences the controllers, so Init is expected to have run on this object.
		m_ctrlEffect.ClearAll();
		m_ctrlSkill.Stop();
		m_ctrlAnim.Clear();

		CharacterManager.Instance.RemoveChar(this);
	}

	//////////////////////////////////////////////////////////////////////////////////

	public delegate void OnModelChanged (GameChar c, Transform model);

	/// <summary>
	/// Created lazily by the first AddModelChangeHandler call.
	/// </summary>
	List<OnModelChanged> _onModelChanged;

	public void AddModelChangeHandler(OnModelChanged handler)
	{
		if (_onModelChanged == null) {
			_onModelChanged = new List<OnModelChanged> ();
		}

		_onModelChanged.Add (handler);
	}

	public void RemoveModelChangeHandler (OnModelChanged handler)
	{
		if (_onModelChanged == null) {
			return;
		}

		// Removes only the first matching entry, so a handler added twice must be removed twice.
		for (int i = 0; i < _onModelChanged.Count; i++) {
			if (_onModelChanged [i] == handler) {
				_onModelChanged.RemoveAt (i);
				return;
			}
		}
	}

	void CallModelChanged()
	{
		if (_onModelChanged == null) {
			return;
		}

		for (int i = 0; i < _onModelChanged.Count; i++) {
			// Each handler gets its own try/catch, so one that throws is logged and the rest still
			// run.
			try{
				_onModelChanged[i](this, tranModel);	
			}catch(Exception e){
				Debug.LogError(e);
			}
		}
	}

	/// <summary>
	/// Makes the handler list run once per batch: if ChangeModel runs twice before a timer fires,
	/// the first timer clears the flag and later timers return early.
	/// </summary>
	bool _bModelDirt = false;

	void SetModelDirt()
	{
		_bModelDirt = true;
	}

	void CheckCallModelChange()
	{
		if (!_bModelDirt) {
			return;
		}

		_bModelDirt = false;

		CallModelChanged ();
	}

	void StartTimerModelChange()
	{
		_bModelDirt = true;

		// Handlers run from a TimerManager callback, not inside ChangeModel.
		TimerManager.Instance.addTimer(OnTimerModelChange, 0.001f, 0);
	}

	void OnTimerModelChange (params object[] args)
	{
		CheckCallModelChange ();
	}

	public	void	ChangeModel(Transform model, string modelName = null)
	{
		// The old model is destroyed only when a different one replaces it; passing the current
		// model again re-measures it without destroying it. Passing null destroys the old one and
		// skips measuring, but animation setup and notifications still run.
		if(tranModel != null && model != tranModel){
			Destroy(tranModel.gameObject);
		}

		tranModel = model;
		if (tranModel != null) {
			_nodes.InitNodes(model);

			if (string.IsNullOrEmpty (modelName)) {
				strModelName = model.name;
			} else {
				strModelName = modelName;
			}
	
			// Reset first so a model with no mesh renderer ends with zero bounds and height 0.
			m_modelBounds.SetMinMax(new Vector3(0,0,0), new Vector3(0,0,0));
			GameObject goRenderIsRendered = null;
			// A skinned mesh takes priority; otherwise the first MeshRenderer and its MeshFilter's
			// mesh bounds are used.
			SkinnedMeshRenderer sr = tranModel.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if (sr)
			{
				m_modelBounds = sr.localBounds;

				goRenderIsRendered = sr.gameObject;
			}
			else
			{
				MeshRenderer renderIt = tranModel.gameObject.GetComponentInChildren<MeshRenderer>();
				if(renderIt){

					goRenderIsRendered = renderIt.gameObject;

					MeshFilter mf = renderIt.GetComponent<MeshFilter>();
					if(mf != null){
						m_modelBounds = mf.sharedMesh.bounds;	
					}
				}
			}

			if(goRenderIsRendered != null){
				// Placed on the renderer's object because Unity sends OnWillRenderObject only to
				// scripts beside a renderer.
				m_isRendered = goRenderIsRendered.AddComponent<IsRendered>();
			}

			m_modelHeight = m_modelBounds.extents.y;
		}

		//call me if myself
		if(m_ctrlAnim != null){
			m_ctrlAnim.Init(this);
			SetAnimAlways();
		}

		// Listeners are told three ways: SendMessage to components on this object now, the eventd
		// event now, and the handler list after the timer.
		SendMessage("OnModelChanged_3rd", SendMessageOptions.DontRequireReceiver);

		eventd.dispatchEvent (new HEvent ("OnModelChanged"));

		StartTimerModelChange ();
	}

	//////////////////////////////////////////////////////////////////

	void Update()
	{
		if(m_bInit == false){
			return;
		}

		// Order each frame: owner, visibility, operations, movement, animation, skills, effects,
		// attachments, and the core last if one is set.
		if (m_charOwner != null) {
			m_charOwner.Update ();
		}

		UpdateRendered ();

		m_ctrlOper.Update ();

		UpdateMove();

		m_ctrlAnim.Update();

		m_ctrlSkill.Update();

		m_ctrlEffect.Update();

		UpdateAttachs ();

		if (m_ctrlCore != null) {
			m_ctrlCore.Update();
		}
	}

	void UpdateAttachs()
	{
		if (_attachs.Count == 0) {
			return;
		}

		foreach (var pair in _attachs) {
			pair.Value.Update ();
		}
	}

	public void Attach (string name, BaseCharAttach attach)
	{
		BaseCharAttach preAttached;
		// An attachment already under this name is detached before it is replaced.
		if (_attachs.TryGetValue (name, out preAttached)) {
			preAttached.Detach ();
		}

		_attachs [name] = attach;
		attach.Attach (this);
	}

	public void Detach (string name)
	{
		BaseCharAttach attach;
		if (_attachs.TryGetValue (name, out attach)) {
			attach.Detach ();
			_attachs.Remove (name);
		}
	}

	public BaseCharAttach GetAttach (string name)
	{
		BaseCharAttach attach;
		if (!_attachs.TryGetValue (name, out attach)) {
			return null;
		}

		return attach;
	}

	public void	Char_OnPostSkill(object skillID)
	{
		if (m_charOwner == null) {
			return;
		}

		// Forwards to the owner, and does nothing when there is none.
		m_charOwner.PostSkill(skillID);
	}

	void	LateUpdate()
	{
		if(m_bInit == false){
			return;
		}

		_nodes.LateUpdate ();

		//call me if myself
		if (m_charOwner != null) {
			m_charOwner.LateUpdate();
		}
	}

	void	UpdateRendered()
	{
		bool bIsRendered = this.bIsRendered;

		// Events fire only on a change: from false to true gives OnCharInRender, from true to
		// false gives OnCharOutRender.
		if(m_bLastRendered == bIsRendered){
			return;
		}

		if(m_bLastRendered == false){
			if(bIsRendered){
				OnCharInRender();
			}
		}
		if(m_bLastRendered == true){
			if(bIsRendered == false){
				OnCharOutRender();
			}
		}

		m_bLastRendered = bIsRendered;
	}

	void	OnCharInRender()
	{

		eventd.dispatchEvent (new HEvent ("OnCharInRender"));

	}

	void	OnCharOutRender()
	{
		eventd.dispatchEvent (new HEvent("OnCharOutRender"));
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.2f);
	}

	void	UpdateMove()
	{
		m_ctrlMove.UpdateMoving ();
	}

	void	UpdateAnim()
	{

	}

	void	SetAnimAlways()
	{
		if(bEnableAnimateAlways){
			if(GetAnimation() != null){
				// AlwaysAnimate keeps the animation playing while the model is off screen.
				GetAnimation().cullingType = AnimationCullingType.AlwaysAnimate;
			}
		}
	}

	public void	OnDead()
	{
		// Stops skills, the core and movement, clears the looping animation and plays "dead". It
		// then raises the global OnCharDead with this character before telling the owner.
		m_ctrlSkill.OnDead ();

		//stop ai
		if (m_ctrlCore != null) {
			m_ctrlCore.OnDead ();
		}

		m_ctrlMove.Stop ();

		m_ctrlAnim.SetLoopStateAnim(string.Empty);

		m_ctrlAnim.PlayAnim ("dead", 0.0f);

		GlobalEvents.It.events.dispatchEvent (new HEventWithParams ("OnCharDead", this));

		if (m_charOwner != null) {
			m_charOwner.OnDead ();
		}
	}

	public void	OnBeAttacked(GameChar charAttacker)
	{
		// Without a core there is nothing to react or freeze, as in Update.
		if (m_ctrlCore == null) {
			return;
		}
		m_ctrlCore.OnBeAttacked (charAttacker);
		m_ctrlCore.BeAttackFreeze (0.5f);
	}

	public void OnEnterState(enumCharState state)
	{
		// States not listed here have no enter action.
		switch(state){
		case enumCharState.CharState_CanNotMove:
			GetMoveCtrl().Stop();
			break;
		case enumCharState.CharState_BeAttackFreeze:
			m_ctrlSkill.Stop();
			break;
		case enumCharState.CharState_Freeze:
			m_ctrlAnim.SetFreezeAnim(true);
			break;
		}
	}

	public void OnLeaveState(enumCharState state)
	{
		// Only Freeze is undone on leave; CanNotMove and BeAttackFreeze have no leave action.
		switch(state){
		case enumCharState.CharState_Freeze:
			m_ctrlAnim.SetFreezeAnim(false);
			break;
		}
	}
	
	public void	ChangeToAICore()
	{
	}
	
	public void	ChangeToEmptyCore()
	{
		// Replaces the core; the previous one is dropped without further calls.
		m_ctrlCore = new CoreControl();

		m_ctrlCore.Init(this, AIState.enumAIState.AIState_Idle);
	}
	
	public void	ChangeToRoleCore()
	{
		m_ctrlCore = new RoleCoreControl();

		m_ctrlCore.Init(this, AIState.enumAIState.AIState_Idle);
	}
	
	public void	ChangeToRAICore()
	{
		var core = new RoundAICoreControl ();
		// The combat state is set before Init; the core starts in RAIState_Idle.
		core.SetCombatState (AIState.enumAIState.RAIState_CombatWait);

		m_ctrlCore = core;

		m_ctrlCore.Init(this, AIState.enumAIState.RAIState_Idle);
	}

	public void FollowTarget(Transform tran)
	{
		Debug.Log ("FollowTarget:");
		Debug.Log (m_ctrlCore);
		// Only an AICoreControl can follow, so any other core ignores the call.
		AICoreControl c = m_ctrlCore as AICoreControl;
		if (c == null) {
			return;
		}

		c.FollowTarget (tran);
	}

	public void	SetLayer(int nLayer)
	{
		TransformUtil.SetLayer (transform, nLayer);

		// Effects are relayered only once Init has created the effect controller.
		if(m_ctrlEffect == null){
			return;
		}
		m_ctrlEffect.SetLayer(nLayer);
	}

	public	Transform FindNode(string name)
	{
		Transform tran = _nodes.FindNode (name);
		// Falls back to the character's own transform when the node is not found.
		if (tran == null) {
			return transform;
		}

		return tran;
	}

	public void Show(bool bShow)
	{
		// Unity's object test is also false for a destroyed object.
		if(!gameObject){
			return;
		}

		// Returns when already in that state, so effects are toggled only on a real change.
		if (gameObject.activeSelf == bShow) {
			return;
		}

		gameObject.SetActive (bShow);

		GetEffectCtrl ().Show (bShow);
	}
}
