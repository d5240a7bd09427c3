namespace Ebook.Infrastructure.Player
{
    /// <summary>
    /// 内容UI接口 ( 存放在EbPage中列表中 )
    /// </summary>
    public interface IContentUi
    {
        /// <summary>
        /// 被其他对象引用时调用
        /// </summary>
        /// <param name="bSelect">是否设置为选中状态</param>
        /// <param name="bLock">状态是否锁定（锁定状态不改变属性值）</param>
        void Select(bool bSelect,bool bLock);
    }
}
