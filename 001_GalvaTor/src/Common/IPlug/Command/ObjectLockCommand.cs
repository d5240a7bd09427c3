/*
 * Undoable command that locks or unlocks one or more objects through Editable.IsLock. Redo applies
 * the requested state and Undo applies the opposite. Both first ask the base class whether the
 * first object's page is current; if it is not, they change nothing and return false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectLockCommand : CommandBase, ICommand
    {

        bool m_IsLock;
        List<IObject> m_Objects = new List<IObject>();
       


        public ObjectLockCommand(IObject @object, bool isLock)
        {
            m_Objects.Add(@object);
            m_IsLock = isLock;
        }

        public ObjectLockCommand(List<IObject> objects, bool isLock)
        {
            m_Objects.AddRange(objects);
            m_IsLock = isLock;

        }




        public bool Undo()
        {
            // Only the first object's page is checked, and objects on other pages in the list are
            // changed too. An empty list makes First throw.
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // Undo sets the reverse of m_IsLock: a command built with true unlocks every object.
            if (m_IsLock)
            {
                m_Objects.ForEach(item => item.Editable.IsLock = false);
            }
            else
            {
                m_Objects.ForEach(item => item.Editable.IsLock = true);
            }

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            if (m_IsLock)
            {
                m_Objects.ForEach(item => item.Editable.IsLock = true);
            }
            else
            {
                m_Objects.ForEach(item => item.Editable.IsLock = false);
            }

            return true;
        }

    }
}
