/*
 * Moves a camera Transform in a fading sine oscillation along the up or right axis, then puts it
 * back when the shake time runs out. Each CameraShakeInfo keeps the offset it added last frame,
 * subtracts it to recover the base position and adds a new one, so other movement of the transform
 * between frames is kept. CameraShakeMgr steps every info in its LateUpdate and empties its list
 * once all of them report IsEnd.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.MyCamera
{
    //相机振动信息
    public class CameraShakeInfo
    {
        //是否结束
        private bool _bEnd = false;
        //振动类型
        private eCameraShakeType _eShakeType;
        //振动幅度
        private float _fAmp = 0;
        //振动频率
        private float _fFreq = 0;
        //刚经历时间
        private float _fLifeTime = 0;
        //振动相位
        private float _fPhase = 0;
        //刚开始振动的时间
        private float _fStartTime = 0f;
        //相机
        private Transform _transform = null;
        //偏移位置备份
        private Vector3 _vBackupPosition = Vector3.zero;
        //振动基于此位置偏移
        private Vector3 _vOffset = Vector3.zero;
        //2PI
        private const float PI2 = 6.28318f;

        //更新
        public void Update()
        {
            if (null == _transform)
                return;
            if (_bEnd)
                return;
            float fElapsed = Time.time - _fStartTime;
            if (fElapsed < _fLifeTime)
            {
                // _vOffset starts at zero, so the first frame takes the position as it is.
                var pos = _transform.position - _vOffset;

                //计算偏移矢量
                Vector3 vOffsetFactor = Vector3.up;
                if (eCameraShakeType.Horizontal == _eShakeType)
                {
                    vOffsetFactor = Vector3.right;
                }

                //--每帧的偏移矢量为： 方向 * 偏移 * 第n次振动的偏移量 
                //--计算偏移量绝对值, 应该从大的初值逐渐衰减到0,直到振动结束时,振幅变为0
                float lifeFactor = (_fLifeTime - fElapsed) / _fLifeTime;
                if (lifeFactor < 0)
                    lifeFactor = 0;
                //--偏移矢量
                _vOffset = vOffsetFactor * (-Mathf.Sin(PI2 * (fElapsed * _fFreq)) + _fPhase) * _fAmp * lifeFactor; ;
                pos += _vOffset;

                //设定位置
                _transform.position = pos;             
            }
            else
            {
                //恢复偏移
                var pos = _transform.position - _vOffset;
                // Removing the last offset before marking the end returns the camera to its
                // unshaken position, and later calls return early.
                CameraImpl.SetCameraPosition(_transform, pos);
                _bEnd = true;
            }             
        }

        public bool IsEnd
        {
            get { return _bEnd; }
        }
    }

    //相机振动管理
    public class CameraShakeMgr : VeldaVel.Struct.Singleton<CameraShakeMgr>
    {
        //主相机Transform
        private Transform _camera = null;
        //盛放所有振动信息列表
        private List<CameraShakeInfo> _shakeInfos = new List<CameraShakeInfo>();

        public CameraShakeMgr()
        {
            if (null == VeldaVel.Struct.Singleton<VeldaVel.MyCamera.CameraMgr>.It.GetMainCamera())
            {
                return;
            }
            _camera = VeldaVel.Struct.Singleton<VeldaVel.MyCamera.CameraMgr>.It.GetMainCamera().transform;
        }

        public void LateUpdate()
        {
            if (_shakeInfos.Count == 0)
                return;
            bool bClear = true;
            // Ended infos stay in the list and return at once from Update. The list is cleared
            // only when none is still running.
            foreach (var shakeInfo in _shakeInfos)
            {
                shakeInfo.Update();
                if(!shakeInfo.IsEnd)
                    bClear = false;
            }
            if(bClear) 
            {
                _shakeInfos.Clear();
            }
        }
    }
}
