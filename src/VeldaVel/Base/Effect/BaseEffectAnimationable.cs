/*
 * Attaches a pooled effect object under its parent transform, or under the UI effect root or
 * global root when it has no parent. It places the object at the subclass's start position and
 * rotation. Subclasses hook in after placement through OnBinded.
 */
using VeldaVel.Struct;
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 基础的可动画处理的特效
    /// </summary>
    public class BaseEffectAnimationable : BaseObjectEffect
    {
        public static UnityEngine.GameObject globalRoot
        {
            get
            {
                return GlobalRoot.globalRoot;
            }
        }

		public override void spoCleanup()
		{
			m_animation = null;
			base.spoCleanup();
		}
		
		public override void spoInit()
		{
			base.spoInit();
		}
		
		UnityEngine.Transform FindBindPoint()
		{
			return transformParent;
		}
		
		UnityEngine.GameObject GetRoot()
		{
			if( bUIEffect
			    && Singleton<EffectManager>.It.uiEffectRoot != null )
				return Singleton<EffectManager>.It.uiEffectRoot;
			
			return globalRoot;
		}
		
		public override void Bind()
		{
			if( m_effect == null )
				return;
			
			// Worked out before any transform change. Example: scale 2 with no parent, or scale 1
			// with a parent, both add the particle scaler.
			bool bNeedScale = (fEffectScale != 1.0f || transformParent != null);
			
			UnityEngine.Transform transformBind = FindBindPoint();
			if( transformBind == null )
				transformBind = GetRoot().transform;
			
			UnityEngine.Transform transformEffect = m_effect.transform;
			transformEffect.parent = transformBind;
           
			// Set after reparenting, so this is a world position. The rotation is set in world or
			// local space depending on NeedSetStartRot.
			transformEffect.position = GetStartPos();
			if( NeedSetStartRot() )
				transformEffect.rotation = GetStartRot();
			else
				transformEffect.localRotation = Quaternion.identity;
			
			// Scale is reset to one before OnBinded, and the final scale is applied after it.
			transformEffect.localScale = Vector3.one;
			
			SetLayer();
			OnBinded();
			
			if( bNeedScale )
			{
				Singleton<Engine.Engine>.It.Plugin.AddParticleScaler( m_effect.transform );
				transformEffect.localScale = new UnityEngine.Vector3(fEffectScale, fEffectScale, fEffectScale);
			}

			_bBinded = true;
			
            if( m_ctrlOwner != null
                && m_ctrlOwner.bDebug )
            {
                VeldaVel.Log.Log.Dfk.Print( "object({0},{1}) Bind effect",
                    _poolID, _allocID );
            }
		}
		
        
		public virtual void OnBinded()
		{
           
		}
    }
}
