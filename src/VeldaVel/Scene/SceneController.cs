using UnityEngine;
using VeldaVel.MyCamera;
using VeldaVel.Struct;

namespace VeldaVel.Scene
{
    /// <summary>
    /// Scene-wide actions of animation configs; used as Singleton&lt;SceneController&gt;.
    /// </summary>
    public class SceneController
    {
        public SceneController()
        {
        }

        /// <summary>
        /// Puts the named CameraMgr camera at target's position and rotation. Nothing happens when that
        /// item has no camera or target is null.
        /// </summary>
        public void Camera_Align(string camera, Transform target)
        {
            Camera cam = Singleton<CameraMgr>.It.GetCamera(camera).camera;
            if (cam == null || target == null)
                return;

            CameraImpl.SetCameraPosition(cam, target.position);
            cam.transform.rotation = target.rotation;
        }

        /// <summary>
        /// Sends func with args to the active scene object of that name, if there is one.
        /// </summary>
        public void SceneObjSendMessage(string name, string func, string args)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
                return;

            go.SendMessage(func, args, SendMessageOptions.DontRequireReceiver);
        }

        // The scene has nothing to advance each frame.
        public void Update()
        {
        }
    }
}
