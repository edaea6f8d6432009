/*
 * Base for pooled effects. The pool's spoInit gives each allocation a fresh id from a static
 * counter. InitEffect links the effect to its controller and effect id. spoCleanup resets the
 * shared settings to their defaults before the object is reused. Subclasses supply Show and may
 * override binding, start position, rotation and layer handling.
 */
namespace VeldaVel.Base.Effect
{
    public abstract class BaseEffect : VeldaVel.Res.SimplePoolObj
    {
		/// <summary>
		/// Only used in debug logs. Nothing ever sets it, so it stays 0.
		/// </summary>
		protected int _poolID = 0;
		protected int _allocID = 0;

		private static int s_poolIDAlloc = 1;
		private static int s_allocIDAlloc = 1;
		
		private static int AllocAllocID()
		{
			// Post-increment: the first allocation gets 1 and the next gets 2. The count runs
			// across every effect subclass.
			return s_allocIDAlloc ++;
		}

		/// <summary>
		/// 控制器
		/// </summary>
		protected EffectController  m_ctrlOwner = null;
		public int iEffectID;
		/// <summary>
		/// -1 means no layer has been chosen, and BaseObjectEffect then falls back to the owner's
		/// layer.
		/// </summary>
		public int nTargetLayer = -1;
		
		protected bool _bBinded = false;
		
		public bool bUIEffect = false;
		
		/// <summary>
		/// 1 means no scaling; any other value makes Bind apply it.
		/// </summary>
		public float fEffectScale = 1.0f;
		public UnityEngine.Transform transformParent;
		
		/// <summary>
		/// 初始化特效
		/// </summary>
		/// <param name="ctrl"></param>
		public void InitEffect( EffectController ctrl, int effectid )
		{
			m_ctrlOwner = ctrl;
			iEffectID = effectid;

			if( m_ctrlOwner != null
				&& m_ctrlOwner.bDebug )
			{
				VeldaVel.Log.Log.Dfk.Print( "object({0},{1}) Init effect",
				    _poolID, _allocID );
			}
		}

		/// <summary>
		/// 销毁特效
		/// </summary>
		public override void spoCleanup()
		{
			transformParent = null;
			fEffectScale = 1.0f;
			_bBinded = false;
			m_ctrlOwner = null;
			iEffectID = -1;
			nTargetLayer = -1;
			bUIEffect = false;
			
			base.spoCleanup();
		}
		
		public override void spoInit()
		{
			base.spoInit();
			
			_allocID = AllocAllocID();
		}

        /// <summary>
        /// 设置显隐
        /// </summary>
		/// <param name="bShow"></param>
        public abstract void Show( bool bShow );
		
		/// <summary>
		/// 绑定特效
		/// </summary>
		public virtual void Bind()
		{
		}
		
		/// <summary>
		/// 销戬
		/// </summary>
		public virtual void Destroy()
		{
		}
		
		/// <summary>
		/// 是否已经播放完毕
		/// </summary>
		/// <returns></returns>
		public virtual bool IsOver()
		{
			return false;
		}

        public virtual void Update()
        {
        }

        public virtual UnityEngine.Vector3 GetStartPos()
        {
			return UnityEngine.Vector3.zero;
        }
		
		public virtual bool NeedSetStartRot()
		{
			// With a parent, the effect keeps an identity local rotation instead of a start
			// rotation.
			if( transformParent != null )
				return false;
			
			return true;
		}

        public virtual UnityEngine.Quaternion GetStartRot()
        {
            return UnityEngine.Quaternion.identity;
        }
		
		public virtual void SetLayer( int nLayer )
		{
			nTargetLayer = nLayer;
		}
	}
}
