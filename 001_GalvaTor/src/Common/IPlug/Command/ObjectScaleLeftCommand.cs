/*
 * Undoable left-edge scale of one or more objects by a horizontal offset. Redo passes the offset
 * to ScaleLeft and Undo passes its negation. Each runs only when the first object's page is
 * current.
 */
using System.Collections.Generic;
using System.Linq;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectScaleLeftCommand : CommandBase, ICommand
    {
        double m_OffX;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectScaleLeftCommand(IObject @object, double offX)
        {
            m_Objects.Add(@object);
            m_OffX = offX;

        }

        public ObjectScaleLeftCommand(List<IObject> objects, double offX)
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

            // An offset of 8 is undone by calling ScaleLeft(-8) on every object.
            m_Objects.ForEach(item => item.ScaleLeft(-m_OffX));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.ScaleLeft(m_OffX));
            return true;
        }

    }
}
