/*
 * Dispatches events fired by super-animation frames to character, camera and sound actions. The
 * constructor fills a TEventHandler table once, mapping eight event names to the private OnEvent
 * methods. Every handler expects arg to be the SuperAnim that fired the event and eve to be its
 * matching event class, and returns silently if either cast fails. Most handlers forward the
 * event's fields to the SuperAnim's controller as an SACGameChar; the camera change goes to the
 * CameraMgr singleton instead. Handle asks this table first and falls back to the
 * SceneEventHandler singleton.
 */
using UnityEngine;

namespace VeldaVel.Anim
{
	public class SAnimEventHandler : VeldaVel.Struct.Singleton<SAnimEventHandler>, VeldaVel.TEvent.ITEventHandler
	{
		/// <summary>
		/// Name-to-delegate table, filled only in the constructor; Handle consults it before the
		/// scene fallback.
		/// </summary>
		private VeldaVel.TEvent.TEventHandler _handle;

		public SAnimEventHandler()
		{
			_handle = new VeldaVel.TEvent.TEventHandler();
			// A registered name need not match its method: "ccameraalign" goes to
			// OnEvent_CameraAlign and "ssendmessage" to OnEvent_SceneObjSendMessage.
			_handle.RegisterHandler("playanim", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_PlayAnim));
			_handle.RegisterHandler("playeffect", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_PlayEffect));
			_handle.RegisterHandler("chareffectlayerinherit", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_CharEffectLayerInherit));
			_handle.RegisterHandler("changecamera", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_ChangeCamera));
			_handle.RegisterHandler("ccameraalign", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_CameraAlign));
			_handle.RegisterHandler("playsound", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_PlaySound));
			_handle.RegisterHandler("sendmessage", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_ObjectSendMessage));
			_handle.RegisterHandler("ssendmessage", new VeldaVel.TEvent.TEventHandlerDelegate(OnEvent_SceneObjSendMessage));
		}

		public void RegisterHandler(string name, VeldaVel.TEvent.TEventHandlerDelegate handle)
		{
		}

		/// <summary>
		/// Returns the singleton itself rather than the inner table, so callers such as
		/// SuperAnimController reach Handle and with it the scene fallback.
		/// </summary>
		public VeldaVel.TEvent.ITEventHandler GetHandler()
		{
			return this;
		}

		private void OnEvent_PlayAnim(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventPlayAnim tEventPlayAnim = eve as VeldaVel.TEvent.TEventPlayAnim;
			// A mismatched event class or an arg that is not a SuperAnim is ignored here without a
			// log, and the same check opens every handler below.
			if (superAnim == null || tEventPlayAnim == null)
			{
				return;
			}
			// The controller is whatever was passed to SuperAnim.Init; these handlers treat it as
			// an SACGameChar.
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Char_PlayAnim(tEventPlayAnim.anim, tEventPlayAnim.fTime);
		}

		private void OnEvent_PlayEffect(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventPlayEffect tEventPlayEffect = eve as VeldaVel.TEvent.TEventPlayEffect;
			if (superAnim == null || tEventPlayEffect == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Char_PlayEffect(tEventPlayEffect.effect, tEventPlayEffect.bone);
		}

		private void OnEvent_ChangeCamera(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventChangeCamera tEventChangeCamera = eve as VeldaVel.TEvent.TEventChangeCamera;
			if (superAnim == null || tEventChangeCamera == null)
			{
				return;
			}
			// The character is not involved here; the SuperAnim is required only by the check
			// above.
			VeldaVel.Struct.Singleton<VeldaVel.MyCamera.CameraMgr>.It.ChangeCamera(tEventChangeCamera.camera, tEventChangeCamera.mode);
		}

		private void OnEvent_CameraAlign(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventCCameraAlign tEventCCameraAlign = eve as VeldaVel.TEvent.TEventCCameraAlign;
			if (superAnim == null || tEventCCameraAlign == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Char_CameraAlign(tEventCCameraAlign.camera, tEventCCameraAlign.align);
		}

		private void OnEvent_PlaySound(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventPlaySound tEventPlaySound = eve as VeldaVel.TEvent.TEventPlaySound;
			if (superAnim == null || tEventPlaySound == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Char_PlaySound(tEventPlaySound.soundName, tEventPlaySound.volume);
		}

		private void OnEvent_ObjectSendMessage(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventObjectSendMessage tEventObjectSendMessage = eve as VeldaVel.TEvent.TEventObjectSendMessage;
			if (superAnim == null || tEventObjectSendMessage == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Object_SendMessage(tEventObjectSendMessage.objectName, tEventObjectSendMessage.funcName);
		}

		private void OnEvent_SceneObjSendMessage(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventSceneObjSendMessage tEventSceneObjSendMessage = eve as VeldaVel.TEvent.TEventSceneObjSendMessage;
			if (superAnim == null || tEventSceneObjSendMessage == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			// Unlike "sendmessage", this path also forwards the event's args and calls the
			// scene-object variant on the character.
			sacGameChar.Char_SceneObjSendMessage(tEventSceneObjSendMessage.objectName, tEventSceneObjSendMessage.funcName, tEventSceneObjSendMessage.args);
		}

		private void OnEvent_CharEffectLayerInherit(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			SuperAnim superAnim = arg as SuperAnim;
			VeldaVel.TEvent.TEventCharEffectLayerInherit tEventCharEffectLayerInherit = eve as VeldaVel.TEvent.TEventCharEffectLayerInherit;
			if (superAnim == null || tEventCharEffectLayerInherit == null)
			{
				return;
			}
			SACGameChar sacGameChar = superAnim.GetCon() as SACGameChar;
			sacGameChar.Char_SetEffectLayerInherit(tEventCharEffectLayerInherit.bInherit);
		}

		public bool Handle(VeldaVel.TEvent.ITEvent eve, object arg)
		{
			// The || short-circuits: the scene handler is asked only when the local table returns
			// false, and the result is true if either side handled the event.
			return _handle.Handle(eve, arg) || VeldaVel.Struct.Singleton<VeldaVel.Scene.SceneEventHandler>.It.Handle(eve, arg);
		}
	}
}
