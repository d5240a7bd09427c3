/*
 * Records a page's background before and after a change so the change can be reversed and
 * reapplied. Undo writes the old BackgroundEntity back into the page info and Redo writes the new
 * one. Both leave the page untouched and return false unless IsCurrentPage accepts the stored
 * page.
 */
using GalvaTor.Common.IPlug.Entitys;
using GalvaTor.Common.IPlug.Interfaces;


namespace GalvaTor.Common.IPlug.Command
{
    public class ChangeBackgroundCommand : CommandBase, ICommand
    {
        /// <summary>
        /// 页面对象
        /// </summary>
        private IPage m_Page;
        /// <summary>
        /// 原有值
        /// </summary>
        private BackgroundEntity m_OldValue;
        /// <summary>
        /// 修改后的值
        /// </summary>
        private BackgroundEntity m_NewValue;

        /// <summary>
        /// Nothing is applied here; the constructor only keeps the page and both values for Undo
        /// and Redo.
        /// </summary>
        public ChangeBackgroundCommand(IPage page, BackgroundEntity oldValue, BackgroundEntity newValue)
        {
            m_Page = page;
            m_OldValue = oldValue;
            m_NewValue = newValue;
        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Page))
            {
                return false;
            }

            m_Page.PageInfo.BackgroundData = m_OldValue;
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Page))
            {
                return false;
            }

            m_Page.PageInfo.BackgroundData = m_NewValue;
            return true;
        }
    }
}
