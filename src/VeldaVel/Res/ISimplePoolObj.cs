namespace VeldaVel.Res
{
    /// <summary>
    /// 简单对象池接口
    /// </summary>
    public interface ISimplePoolObj
    {
        /// <summary>
        /// 第一次malloc时会调用该函数进行初始化
        /// </summary>
        void spoInit();

        /// <summary>
        /// 最后一次free时会调用该函数进行清理
        /// </summary>
        void spoCleanup();

        /// <summary>
        /// 接口内部会管理引用计数，仅当计数为零才会执行free动作
        /// 若计数至零后再调用间接操作会返回false
        /// 直接操作仍然会执行
        /// </summary>
        /// <returns></returns>
        int Free();
    }
}
