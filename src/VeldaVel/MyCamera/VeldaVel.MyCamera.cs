/*
 * Camera helpers built on Unity. CameraMgr keeps named CameraItem entries, and each item owns its
 * own clones of the registered BaseCameraMode prototypes. An item runs Update and LateUpdate only
 * for its one active mode, which moves the item's camera: aligning it to another camera,
 * accelerating it to a point, looking at a point from an offset, or orbiting an axis.
 * anotherCoolPoseCamera is a separate MonoBehaviour that widens its camera's viewport rect out to
 * full screen and draws the rendered image again through matDraw.
 */
using UnityEngine;
using VeldaVel.Struct;
using VeldaVel.Log;
using System.Collections.Generic;

namespace VeldaVel.MyCamera
{

    public class anotherCoolPoseCamera: MonoBehaviour 
    {
        public 	Material		matClip;		// 必须拥有黑色背景材质
     	public 	Material		matDraw;		// 图片拉伸(可自定义拉伸方式)

        float      _leftSpeed;
        float      _widthSpeed;
        float   _fTimePast;
        float      _fShowTime;
        bool    _bEnableEnlarge;

        // 可显示的rect区域
        Rect _rcDraw;
        RenderTexture _target;
        RenderTexture _src;

	    // Use this for initialization
	    void Start () 
	    {

        }

        void LateUpdate()
        {
            if(_bEnableEnlarge)
            {
                UpdateShow();
            }

        }

        /// <summary>
        /// Stores the rect even when there is no Camera, so GetDrawRect and the widening animation
        /// still see it.
        /// </summary>
        public void SetDrawRect(Rect rc)
        {
	        _rcDraw = rc;
            Camera c = GetComponent<Camera>();
            if (c == null)
            {
                return;
            }
            c.rect = rc;
        }

        public Rect GetDrawRect()
        {
            return _rcDraw;
        }

        public void StartShow(float fTime)
        {
            Camera c = GetComponent<Camera>();
            if(c == null)
            {
                return;
            }

            // A negative duration becomes one second.
            if(fTime < 0)
            {
                fTime = 1.0f;
            }

            float fOriLeft = _rcDraw.x;
            float fOriWidth = _rcDraw.width;

            // Per-second speeds that bring x to 0 and width to 1 over fTime, with full height set
            // at once. Example: x 0.25, width 0.5 and fTime 2 give _leftSpeed 0.125 and
            // _widthSpeed 0.25, so after 1 s the rect is x 0.125, width 0.75.
            _leftSpeed = fOriLeft / fTime;
            _widthSpeed = (1.0f - fOriWidth) / fTime;

            _fShowTime = fTime;
            _fTimePast = 0.0f;

            SetDrawRect(new Rect(fOriLeft, 0, fOriWidth, 1));
            _bEnableEnlarge = true;
        }
        void UpdateShow()
        {
            Camera c = GetComponent<Camera>();
            if (c == null)
            {
                return;
            }

            // Steps from the current rect rather than from the start. Once _fTimePast reaches
            // _fShowTime, the rect snaps to full screen and the animation stops, which absorbs any
            // overshoot or rounding.
            float fLeft = _rcDraw.x - _leftSpeed * Time.deltaTime;
            float fWidth = _rcDraw.width + _widthSpeed * Time.deltaTime;

            _fTimePast = _fTimePast + Time.deltaTime;
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
            }
            else
            {
                SetDrawRect(new Rect(fLeft, 0, fWidth, 1));
            }
        }

	void OnPreCull()
	{
		Log.Log.Dfk.Print ("OnPreCull");
	}
	void OnPreRender()
	{
		Log.Log.Dfk.Print ("OnPreRender");
	}
    void OnRenderImage(RenderTexture src, RenderTexture dest) {
        // Copies the frame into dest, then draws dest to the screen (a null target) through
        // matDraw.
        Graphics.Blit(src, dest);

        Graphics.Blit(dest, null, matDraw);
    }

    void OnPostRender()
    {
        // Logs only while a target texture is held.
        if(_target == null)
        {
            return;
        }
        Log.Log.Dfk.Print("OnPostRender");
    }

    void ReleaseSrc()
    {
            if(_src == null)
            {
                return;
            }

            RenderTexture.ReleaseTemporary(_src);
            _src = null;
    }
    void ReleaseTarget()
    {
            if(_target == null)
            {
                return;
            }

            RenderTexture.ReleaseTemporary(_target);
            // Detaches the texture from the camera before it is forgotten, so the camera renders
            // to the screen again.
            GetComponent<Camera>().targetTexture = null;
            _target = null;
    }

        /// <summary>
        /// Draws two coloured triangles in immediate mode with pass 0 of matDraw, in LoadOrtho
        /// space, where x and y run from 0 to 1 across the viewport. Each Begin is paired with End,
        /// and the matrix push with the pop.
        /// </summary>
        void DrawTexture(){
            GL.PushMatrix();
            matDraw.SetPass(0);
            GL.LoadOrtho();
            GL.Color(Color.red);
            GL.Begin(GL.TRIANGLES);
            GL.Vertex3(1.0f / 4, 0.1351f, 0);
            GL.Vertex3(1.0f / 4, 0.3f, 0);
            GL.Vertex3(1.0f / 2, 0.3f, 0);

            GL.End();

            GL.Color(Color.yellow);
            GL.Begin(GL.TRIANGLES);
            GL.Vertex3(1.0f / 2, 1.0f / 4, -1);
            GL.Vertex3(1.0f / 2, 0.1351f, -1);
            GL.Vertex3(0.1f, 1.0f / 4, -1);

            GL.End();


            GL.PopMatrix();

        }
    }

    /// <summary>
    /// Prototype for a camera behaviour. Subclasses return a fresh instance from Clone, so each
    /// CameraItem gets its own copy bound to itself. The copy carries no Init data, so Init must be
    /// called on the instance fetched with GetMode. Start and End bracket activation; Update and
    /// LateUpdate run every frame while the mode is active.
    /// </summary>
    public class BaseCameraMode{
		protected CameraItem _owner;

	    virtual public BaseCameraMode Clone(){
		    return null;
	    }
	
	    public void SetOwner(CameraItem owner){
		    _owner = owner;
	    }
    
	    virtual public void Start(){}
	    virtual public void End(){}
	    virtual public void Update(){}
    
	    virtual public void LateUpdate(){}
    }

    public class CameraImpl{
	    static public void SetCameraPosition(Transform camera, Vector3 vPos){
		    camera.position = vPos;
	    }
        static public void SetCameraPosition(Camera camera, Vector3 vPos)
        {
            SetCameraPosition(camera.transform, vPos);
        }
    }

    public class CameraItem{
	    public Camera camera;

	    Dictionary<string, BaseCameraMode>  _dictMode = new Dictionary<string, BaseCameraMode> ();
	    BaseCameraMode _curMode;

        /// <summary>
        /// Replaces any mode already stored under the same name and binds it to this item, whose
        /// camera field the mode reads.
        /// </summary>
        public void AddMode(string name, BaseCameraMode mode){
    	    _dictMode[name] = mode;
	        mode.SetOwner(this);
        }

        public BaseCameraMode GetMode(string name){
	        BaseCameraMode mode;
	        if(_dictMode.TryGetValue (name, out mode)){
		        return mode;
	        }
	        return null;
        }

        public void ChangeCamera(string name){
	        BaseCameraMode  mode;
	        // An unknown name is ignored and the current mode stays. The old mode's End runs
	        // before the new one's Start, and picking the active mode again ends and restarts it.
	        if(!_dictMode.TryGetValue(name, out mode)){
		        return;
	        }
	        if(_curMode != null){
		        _curMode.End ();
	        }
	        _curMode = mode;
	        _curMode.Start ();
        }

        public void Update(){
	        if(_curMode != null){
		        _curMode.Update();
	        }
        }

        public void LateUpdate(){
	        if(_curMode != null){
		        _curMode.LateUpdate();
	        }
        }
    }

    public class CameraMgr: Singleton<CameraMgr> {
	    Dictionary<string, BaseCameraMode>  _dictMode = new Dictionary<string, BaseCameraMode>();
	    Dictionary<string, CameraItem> _dictCameras = new Dictionary<string, CameraItem>();

	    int _nCullingMask;

	    /// <summary>
	    /// Creates an item on first request and fills it with clones of every prototype registered
	    /// at that moment; prototypes added later do not reach existing items. The new item's
	    /// camera stays null until it is assigned.
	    /// </summary>
	    public CameraItem GetCamera(string name){
		    CameraItem  item;
		    if(_dictCameras.TryGetValue(name, out item)){
			    return item;
		    }

		    item = new CameraItem ();
		    _dictCameras [name] = item;

		    foreach (KeyValuePair<string, BaseCameraMode> pair in _dictMode) {
			    item.AddMode(pair.Key, pair.Value.Clone ());
		    }

		    return item;
	    }
	
	    public void ChangeCamera(string name, string mode){
		    GetCamera (name).ChangeCamera(mode);
	    }

	    /// <summary>
	    /// Goes through GetCamera, so asking creates a "main" item if none exists.
	    /// </summary>
	    public Camera GetMainCamera(){
		    return GetCamera ("main").camera;
	    }

        public void Update()
        {
            foreach (KeyValuePair<string, CameraItem> pair in _dictCameras)
            {
                pair.Value.Update();
            }
        }

        public void LateUpdate()
        {
            foreach (KeyValuePair<string, CameraItem> pair in _dictCameras)
            {
                pair.Value.LateUpdate();
            }

            // Camera shake runs after every item's mode has placed its camera.
            Singleton<CameraShakeMgr>.It.LateUpdate();
        }
    }

    public class CameraModeAlign: BaseCameraMode{
	    Camera _target;
	    Transform _tranTarget;

	    override public BaseCameraMode Clone(){
		    return new CameraModeAlign ();
	    }

	    public void Init(Transform t){
		    _tranTarget = t;
		    _target = t.GetComponent<Camera> ();
	    }

	    override public void Start(){
		    Align ();
	    }

	    override public void End(){}
	    override public void Update(){
		    Align ();
	    }

	    void Align(){
		    // Does nothing unless Init found a Camera on the transform, so a plain transform is
		    // never followed. Otherwise it copies position, rotation and field of view on Start
		    // and on every Update.
		    if (_target == null) {
			    return;
		    }

		    Camera camera = _owner.camera;
		    if (camera == null) {
			    return;
		    }
		
		    CameraImpl.SetCameraPosition (camera, _tranTarget.position);
		    camera.transform.rotation = _tranTarget.rotation;

		    if (_target != null) {
			    camera.fieldOfView = _target.fieldOfView;
		    }
	    }
    }

    public class CameraModeAMoveTo: BaseCameraMode{
	    Vector3 _vTarget;
	    float _speed;

	    float _aspeed = 10.0f;
	    float _maxspeed = 10.0f;

	    float _halftime;
	    float _timePast;

	    override public BaseCameraMode Clone(){
		    return new CameraModeAMoveTo ();
	    }
	
	    /// <summary>
	    /// Start, through ChangeCamera, must follow for the new target's schedule to be computed.
	    /// </summary>
	    public void Init(Vector3 tar, float aspeed){
		    _vTarget = tar;
		    _aspeed = aspeed;
	    }

	    override public void Start(){
		    // An _aspeed of 0 would divide by zero below, so Start returns and leaves _speed,
		    // _timePast and _halftime as they were.
		    if(_aspeed == 0){
			    return;
		    }

		    _speed = 0.0f;
		    Camera camera = _owner.camera;

		    Vector3 vd = _vTarget - camera.transform.position;
		    float fDist = vd.magnitude;
		    // Accelerates at _aspeed for _halftime, then decelerates for the same time. The square
		    // root makes the first half cover half the distance (0.5 * a * t^2 = dist / 2).
		    // Example: 40 units at 10 gives _halftime 2 s, peak speed 20 and arrival after 4 s.
		    _halftime = Mathf.Sqrt (fDist / _aspeed);

		    _timePast = 0.0f;
		    _maxspeed = _halftime * _aspeed;
	    }

	    override public void End(){}
	    override public void Update(){
	    }

	    void CaluSpeed(){
		    // Speed rises linearly to _maxspeed at _halftime, then falls at the same rate.
		    if(_timePast > _halftime){
			    _speed = _maxspeed - (_timePast - _halftime) * _aspeed;
		    }else{
			    _speed = _timePast * _aspeed;
		    }
	    }

	    override public void LateUpdate(){
		    // Time advances before the speed is read, so the first frame already moves.
		    _timePast += Time.deltaTime;
		    CaluSpeed ();

		    float fStep = _speed * Time.deltaTime;

		    Camera camera = _owner.camera;
		    Vector3 vd = _vTarget - camera.transform.position;
		    float dist = vd.magnitude;
		    // Already at the target, which also keeps the division below away from zero.
		    if(dist == 0){
			    return;
		    }

		    // Snaps when the step would overshoot or the time is up (the speed would turn
		    // negative after it), so the camera lands exactly on the target.
		    if (fStep >= dist || _timePast >= _halftime * 2) {
			    camera.transform.position = _vTarget;
		    }else {
			    CameraImpl.SetCameraPosition(camera, camera.transform.position + vd / dist * fStep);
		    }
	    }
    }

    public class CameraModeLookAt:BaseCameraMode{
	    Vector3 _vCurVelocity = Vector3.zero;
    
	    Transform _target;
	    Vector3 _vForward;
	    Vector3 _vTarget;
	    float _fDist;
	    Vector3 _vEuler;
	    bool _bFlashTo = true;

	    override public BaseCameraMode Clone(){
		    return new CameraModeLookAt ();
	    }
    
	    public void Init(Transform target, 
                    Vector3 vForward,float fDist, 
                    Vector3 vEuler, bool bFlashTo = true)
        {
		    _target = target;
		    _vForward = vForward;
		    // The target's position is captured now; LookAt uses this stored point, so later moves
		    // of the target are not tracked.
		    _vTarget = _target.position;
		    _fDist = fDist;
		    _vEuler = vEuler;
            _vCurVelocity = Vector3.zero;
		    _bFlashTo = bFlashTo;
	    }

	    override public void Start(){
		    LookAt ();
	    }

	    override public void End(){}
	    override public void Update(){}

        public void LookAt()
        {
            if(_target == null){
                return;
            }
            Camera camera = _owner.camera;
            if(camera == null){
                return;
            }

            Vector3 vForward = _vForward;
            Quaternion q = Quaternion.Euler (_vEuler.x, _vEuler.y, _vEuler.z);
            Matrix4x4 m = new Matrix4x4 ();
            m.SetTRS (Vector3.zero, q, Vector3.one);
            // The matrix has no translation and unit scale, so this only rotates _vForward by the
            // Euler angles. Example: forward (0,0,-1), angles (30,0,0) and distance 10 place the
            // camera about (0, 5, -8.66) from the point.
            Vector3 vDirTar = m.MultiplyPoint3x4 (vForward);

            Vector3 vTarPos = _vTarget;
            Vector3 vNewPos = vTarPos + vDirTar * _fDist;
            // Flash-to jumps once in Start. Otherwise LateUpdate eases the camera every frame with
            // a one-second smooth time, carrying velocity in _vCurVelocity between frames.
            if (_bFlashTo) {
                CameraImpl.SetCameraPosition (camera, vNewPos);
            } else {
                CameraImpl.SetCameraPosition (camera, Vector3.SmoothDamp (camera.transform.position, vNewPos, ref _vCurVelocity, 1.0f));
            }
            camera.transform.LookAt(vTarPos);
        }

        override public void LateUpdate(){
            if(!_bFlashTo){
                LookAt ();
            }
        }
    }

    public class CameraModeRotate: BaseCameraMode{
	    Vector3 _vCenter;
	    Vector3 _vAxis;
	    float _fAngleSpeed;
	
	    override public BaseCameraMode Clone(){
		    return new CameraModeRotate ();
	    }

	    public void Init(Vector3 vCenter, Vector3 vAxis, float fAngelSpeed){
		    _vCenter = vCenter;
		    _vAxis = vAxis;
		    _fAngleSpeed = fAngelSpeed;
	    }

	    override public void Start(){}
	    override public void End(){}

	    public void UpdateRotate(float delta){
		    Camera camera = _owner.camera;
		    if (camera == null) {
			    return;
		    }

		    // Moves and turns the camera by _fAngleSpeed * delta degrees about the axis through
		    // _vCenter; 45 at 0.5 s turns it 22.5 degrees.
		    camera.transform.RotateAround (_vCenter, _vAxis, _fAngleSpeed * delta);
	    }

	    override public void LateUpdate(){
		    UpdateRotate (Time.deltaTime);
	    }
    }


}
