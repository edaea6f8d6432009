/*
 * Effect backed by a GameObject. The effect setter destroys any previous object before storing the
 * new one and caches its Animation component. Destroy removes the object and logs any exception
 * instead of throwing it. Pool cleanup only drops the references.
 */
using System;
using VeldaVel.Util;
using VeldaVel.Res;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 基础的基于 Object 的特效播放类
    /// Object 一般都是模型的特效
    /// </summary>
    public class BaseObjectEffect : BaseEffect
    {
		protected UnityEngine.GameObject m_effect;
		protected UnityEngine.Animation m_animation = null;

		public UnityEngine.GameObject effect
		{
			set
			{
				if( m_effect != null )
				{
					UnityEngine.Object.Destroy( m_effect );
					m_effect = null;
				}

				m_effect = value;
				if( m_effect != null )
				{
					m_animation = m_effect.GetComponent<UnityEngine.Animation>();
				}
			}
		}

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Destroy()
        {
			try
			{
				if( m_effect != null )
				{
					UnityEngine.Object.Destroy( m_effect );
				}
			}
			catch( Exception e )
			{
				UnityEngine.Debug.LogException( e );
			}
			
			m_effect = null;
		}
		
		public override void spoCleanup()
		{
			// References are cleared without destroying the object.
			m_effect = null;
			m_animation = null;
			base.spoCleanup();
		}

        /// <summary>
        /// 设置
        /// </summary>
        public void SetLayer()
        {
            int nLayerID = -1;
            // An explicit target layer takes priority; otherwise the owner's layer is used. With
            // neither, nothing changes.
            if( nTargetLayer != -1 )
                nLayerID = nTargetLayer;
            else if( m_ctrlOwner.GetOwner() != null )
                nLayerID = m_ctrlOwner.GetOwner().transform.gameObject.layer;

            if( nLayerID == -1 )
                return;

            if( m_effect == null )
                return;
            
            TransformUtil.SetLayer( m_effect.transform, nLayerID );
        }
		
		public override void SetLayer( int nLayer )
		{
			// Unlike the parameterless version, this stores the layer even when there is no effect
			// object, so a later SetLayer() applies it.
			base.SetLayer( nLayer );
			
			if( m_effect == null )
                return;
            
            TransformUtil.SetLayer( m_effect.transform, nLayer );
		}

        public override void Show( bool bShow )
        {
            if( m_effect == null )
                return;

            m_effect.SetActive( bShow );
        }
    }
}
