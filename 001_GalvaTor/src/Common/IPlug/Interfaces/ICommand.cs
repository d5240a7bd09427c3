namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 命令接口
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <returns>执行是否成功</returns>
        bool Undo();
        /// <summary>
        /// 重做
        /// </summary>
        /// <returns></returns>
        bool Redo();
    }
}
