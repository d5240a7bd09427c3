/*
 * Undoable right-edge scale of one or more objects by a horizontal offset. Redo passes the offset
 * to ScaleRight and Undo passes its negation. Each runs only when the first object's page is
 * current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectScaleRightCommand : CommandBase, ICommand
    {
        double m_OffX;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectScaleRightCommand(IObject @object, double offX)
        {
            m_Objects.Add(@object);
            m_OffX = offX;
        }

        public ObjectScaleRightCommand(List<IObject> objects, double offX)
        {
            m_Objects.AddRange(objects);
            m_OffX = offX;

        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // An offset of 8 is undone by calling ScaleRight(-8) on every object.
            m_Objects.ForEach(item => item.ScaleRight(-m_OffX));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.ScaleRight(m_OffX));
            return true;
        }

    }
}
