/*
 * Start and stop contract, each with an overload taking an untyped work parameter.
 */
namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 基础接口
    /// </summary>
    public interface IWork
    {
        void StartWork();
        void StartWork(object workParam);

        void StopWork();
        void StopWork(object workParam);
    }
}
