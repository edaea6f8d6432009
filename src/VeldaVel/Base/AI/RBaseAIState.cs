/*
 * Base for round AI states. The aiCore property casts the shared m_aiCore with as, which gives
 * null for other core types.
 */
namespace VeldaVel.Base.AI
{
    /// <summary>
    /// 普通战斗AI状态
    /// </summary>
    public class RBaseAIState : AIState
    {
        #region 获取AI核心控制类
        protected RoundAICoreControl aiCore
        {
            get
            {
                return m_aiCore as RoundAICoreControl;
            }
        }
        #endregion
    }
}
