/*
 * Undoable toggle of one custom operation on one or more objects. The operation is picked from
 * each object's CustomOperate entries by matching Info.TargetType. When m_IsOperate is true, Redo
 * calls Operate and Undo calls UnOperate; when it is false, the roles swap. Both return false
 * without change if the first object's page is not current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    /// <summary>
    /// 操作命令
    /// </summary>
    public class ObjectOperateCommand: CommandBase, ICommand
    {
        /// <summary>
        /// m_IsOperate records the direction of the original action, and m_Type selects which
        /// operate entry to drive.
        /// </summary>
        bool m_IsOperate;
        Type m_Type;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectOperateCommand(IObject @object, bool isOperate, Type operateType)
        {
            m_Objects.Add(@object);
            m_IsOperate = isOperate;
            m_Type = operateType;
        }

        public ObjectOperateCommand(List<IObject> objects, bool isOperate, Type operateType)
        {
            m_Objects.AddRange(objects);
            m_IsOperate = isOperate;
            m_Type = operateType;

        }

        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            if (m_IsOperate)
            {
                // The type is compared with ==, so an entry whose TargetType is only derived from
                // m_Type does not match.
                m_Objects.ForEach(item => item.CustomOperate.Find(p => p.Info.TargetType == m_Type).UnOperate());
            }
            else
            {
                m_Objects.ForEach(item => item.CustomOperate.Find(p => p.Info.TargetType == m_Type).Operate());
            }

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // Redo repeats the original direction: Operate for a command built with true,
            // UnOperate for one built with false.
            if (m_IsOperate)
            {
                m_Objects.ForEach(item => item.CustomOperate.Find(p => p.Info.TargetType == m_Type).Operate());
            }
            else
            {
                m_Objects.ForEach(item => item.CustomOperate.Find(p => p.Info.TargetType == m_Type).UnOperate());
            }

            return true;
        }

    }
}
