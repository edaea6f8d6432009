/*
 * Grows the attached Camera's viewport rect from a stored partial rect to the full screen over a
 * set time. StartShow picks one axis: a nonzero x widens the rect horizontally, otherwise it grows
 * vertically. It works out per-second speeds from the gap to full size. LateUpdate then steps the
 * rect each frame and snaps it to (0,0,1,1) once the time has passed.
 */
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.MyCamera
{
    public class CoolPoseCamera : MonoBehaviour
    {
        public CoolPoseCamera()
        {

        }

        // Use this for initialization
        void Start() 
        {
        }
	
        // Update is called once per frame
        void LateUpdate() 
        {
            if (_bEnableEnlarge)
            {
                if (_bXEnarge)
                    UpdateXShow();
                else
                    UpdateYShow();
            }
        }

        public void SetDrawRect(Rect rc)
        {
            // _rcDraw is stored even without a Camera component, and the per-frame steps read from
            // it rather than from the camera.
            _rcDraw = rc;
            if (null == GetComponent<Camera>())
                return;
            GetComponent<Camera>().rect = rc;
        }

        public Rect GetDrawRect()
        {
            return _rcDraw;
        }

        public void StartShow(float fTime)
        {
            if (null == GetComponent<Camera>())
                return;

            // Negative durations fall back to one second.
            if (fTime < 0)
                fTime = 1;
            if (_rcDraw.x != 0 )//先向左右扩
            {
                _bXEnarge = true;
                float left = _rcDraw.x;
                float wide = _rcDraw.width;
                // Example: x 0.25, width 0.5 and 2 s give a left speed of 0.125 and a width speed
                // of 0.25 per second. The right edge moves from 0.75 to 1 while the left edge
                // reaches 0.
                _leftSpeed = left / fTime;
                _widthSpeed = (1.0f - wide) / fTime;
                _fShowTime = fTime;
                _fTimePast = 0f;
                // The other axis is set to full size at once, so only one axis animates.
                SetDrawRect(new Rect(left,0,wide,1));
            }
            else//再向上下扩
            {
                _bXEnarge = false;
                float top = _rcDraw.y;
                float height = _rcDraw.height;
                _topSpeed = top / fTime;
                _heightSpeed = (1.0f - height) / fTime;
                _fShowTime = fTime;
                _fTimePast = 0f;
                SetDrawRect(new Rect(0, top, 1, height));
            }
            _bEnableEnlarge = true;
        }

        private void UpdateXShow()
        {
            if (null == GetComponent<Camera>())
                return;
            float left = _rcDraw.x - _leftSpeed * Time.deltaTime;
            float wide = _rcDraw.width + _widthSpeed * Time.deltaTime;
            _fTimePast += Time.deltaTime;
            // Elapsed time is summed from deltaTime, and the last step snaps to the exact full
            // rect so rounding leaves no gap.
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
            }
            else
                SetDrawRect(new Rect(left, 0, wide, 1));
        }

        private void UpdateYShow()
        {
            if (null == GetComponent<Camera>())
                return;
            float top = _rcDraw.y - _topSpeed * Time.deltaTime;
            float height = _rcDraw.height + _heightSpeed * Time.deltaTime;
            _fTimePast += Time.deltaTime;
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
            }
            else
                SetDrawRect(new Rect(0, top, 1, height));
        }

        private bool _bXEnarge = false; //向左右扩大OR向上下扩大
        private float _leftSpeed = 0;
        private float _widthSpeed = 0;
        private float _topSpeed = 0;
        private float _heightSpeed = 0;
        private float _fTimePast = 0;
        private float _fShowTime = 0;
        private bool _bEnableEnlarge = false;
        private Rect _rcDraw;
    }

}
