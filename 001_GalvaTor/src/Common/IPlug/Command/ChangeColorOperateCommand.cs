/*
 * Groups one or more color changes into a single undoable step. Each ChangeColorCommandEntity
 * pairs an operate with its old and new ChangeColorEntity. Undo feeds every old value back through
 * that entity's Operate method and Redo feeds every new value, both in list order.
 */
using System.Collections.Generic;
using System.Linq;
using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.IPlug.Command
{
    public class ChangeColorOperateCommand : CommandBase, ICommand
    {
        /// <summary>
        /// 列表
        /// </summary>
        private List<ChangeColorCommandEntity> m_ChangeColorCommandEntities = new List<ChangeColorCommandEntity>();

        public ChangeColorOperateCommand(ChangeColorCommandEntity changeColorCommandEntity)
        {
            m_ChangeColorCommandEntities.Add(changeColorCommandEntity);
        }

        /// <summary>
        /// AddRange copies the items into this command's own list, so later edits to the caller's
        /// list do not reach the command; a null list throws ArgumentNullException.
        /// </summary>
        public ChangeColorOperateCommand(List<ChangeColorCommandEntity> changeColorCommandEntities)
        {
            m_ChangeColorCommandEntities.AddRange(changeColorCommandEntities);
        }

        public bool Undo()
        {
            // The page check covers the whole batch using only the first entity's object. The list
            // must hold at least one entity, because First() throws InvalidOperationException on
            // an empty list.
            if (!IsCurrentPage(m_ChangeColorCommandEntities.First().Operate.Object.CurrentPage))
            {
                return false;
            }

            foreach (ChangeColorCommandEntity entity in m_ChangeColorCommandEntities)
            {
                entity.Operate.Operate(entity.OldValue);
            }

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_ChangeColorCommandEntities.First().Operate.Object.CurrentPage))
            {
                return false;
            }
            foreach (ChangeColorCommandEntity entity in m_ChangeColorCommandEntities)
            {
                entity.Operate.Operate(entity.NewValue);
            }

            return true;
        }
    }
}
