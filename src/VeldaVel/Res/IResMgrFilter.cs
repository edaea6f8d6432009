namespace VeldaVel.Res
{
    /// <summary>
    /// 资源管理过滤器
    /// 用于扩展某一类资源释放前处理
    /// 主要是处理共享资源
    /// </summary>
    public interface IResMgrFilter
    {
        /// <summary>
        /// 当一个资源的引用计数归零时，会通知此接口
        /// </summary>
        /// <param name="idRes"></param>
        void OnResFreed(int idRes);
    }
}
