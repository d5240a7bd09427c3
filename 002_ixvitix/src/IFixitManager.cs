namespace ixvitix
{
    /// <summary>
    /// 修复项管理接口
    /// </summary>
    internal interface IFixitManager
    {
        void Install();
        FixitItemCollection Check();
        void Fix();
    }
}
