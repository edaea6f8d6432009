using System.Collections.Generic;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// 操作命令，使用于无双系统上去
    /// </summary>
    public class OperCmd
    {
        /// <summary>
        /// Tag for the command. Nothing reads it.
        /// </summary>
        public string strType;

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="aiCore"></param>
        public virtual void Execute( RoundAICoreControl aiCore )
        {

        }
    }

    /// <summary>
    /// 已经要执行的操作命令队列
    /// 在无双系统上面，A点有多个可以选择的命令的时候，
    /// 动作界面是停止了
    /// 但是AI系统还是在继续执行正常步骤的
    /// 因此我们需要把A点的所有可选择命令都压到这个队列里面
    /// 当操作界面的命令执行完毕的时候，检查这个队列
    /// 如果有其他数据则继续执行，
    /// 如果没有其他数据，就继续下一个AI逻辑。
    /// 由于目前无双系统很简单，因此在这里实现一个简易队列
    /// 虽然这个队列可以和后面的AI队列合并，
    /// 但是为了以防后面需要复杂化的控制
    /// 还是单独建着一个队列
    /// </summary>
    public class COperCmdQueue
    {
        private List<OperCmd> _listTasks
            = new List<OperCmd>();

        /// <summary>
        /// 弹出一个命令
        /// </summary>
        /// <returns></returns>
        public OperCmd PopCmd()
        {
            if( HasNewOper() == false )
                return null;

            OperCmd opc = _listTasks[0];
            _listTasks.RemoveAt( 0 );

            return opc;
        }

        /// <summary>
        /// 检查是否存在新增命令
        /// </summary>
        /// <returns>
        /// true    存在
        /// false   不存在
        /// </returns>
        public bool HasNewOper()
        {
            return _listTasks.Count > 0;
        }
    }
}
