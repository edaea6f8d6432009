/*
 * Extends BaseSAnimController with actions that forward to a GameChar's animation, effect, sound
 * and scene controllers, plus messaging to scene objects. SetGameChar must be called before any
 * Char_ method that uses the character, because they use it without a null check.
 */
using VeldaVel.Scene;
using VeldaVel.Struct;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Util;

namespace VeldaVel.Anim
{
    public class SACGameChar : BaseSAnimController
    {
        private GameChar _char;
        private bool _bIsSAnim;

        public SACGameChar()
        {
        }

        public void SetGameChar(GameChar c)
        {
            _char = c;
        }

        #region AnimCfg执行以下PlayAnime时，调用的函数

        public void Char_PlayAnim(string anim, float fTime = -1)
        {
            // fTime defaults to -1 and is passed through unchanged.
            _char.GetAnimCtrl().SAnimCall_PlayAnim(anim,  fTime);
        }

        public void Char_PlayEffect(string effect, string bone)
        {
            _char.GetEffectCtrl().PlayOnceEffect( effect, bone, 0f, 1f);
        }

        public void Char_CameraAlign(string camera, string bone)
        {
            var model = _char.GetModel();
            // Nothing happens while the character has no model.
            if ( model == null )
                return;

            Singleton<SceneController>.It.Camera_Align(camera, model);
        }

        public void Object_SendMessage(string objectName, string funcName)
        {
            // A null object name is ignored.
            if (objectName == null)
                return;
            TransformUtil.SendObjectMessage(objectName, funcName);
        }

        public void Char_SceneObjSendMessage(string name, string func, string args)
        {
            Singleton<SceneController>.It.SceneObjSendMessage( name,  func,  args);
        }

        public void Char_PlaySound(string soundName, float volume)
        {
            _char.GetSoundCtrl().PlayOnce(soundName, volume);
        }

        public void Char_SetEffectLayerInherit(bool bInherit)
        {
            _char.GetEffectCtrl().SetInheritLayer(bInherit);
        }

        #endregion
    }
}
