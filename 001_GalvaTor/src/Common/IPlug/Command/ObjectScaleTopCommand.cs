/*
 * Undoable top-edge scale of one or more objects by a vertical offset. Redo passes the offset to
 * ScaleTop and Undo passes its negation. Each runs only when the first object's page is current.
 */
using System.Collections.Generic;
using System.Linq;

using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

using System.Windows;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectScaleTopCommand : CommandBase, ICommand
    {
        double m_OffY;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectScaleTopCommand(IObject @object, double offY)
        {
            m_Objects.Add(@object);
            m_OffY = offY;
        }

        public ObjectScaleTopCommand(List<IObject> objects, double offY)
        {
            m_Objects.AddRange(objects);
            m_OffY = offY;

        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // An offset of 12 is undone by calling ScaleTop(-12) on every object.
            m_Objects.ForEach(item => item.ScaleTop(-m_OffY));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.ScaleTop(m_OffY));
            return true;
        }
    }
}
