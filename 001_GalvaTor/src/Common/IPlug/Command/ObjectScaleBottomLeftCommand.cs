/*
 * Undoable bottom-left corner scale of one or more objects by a vector. Redo passes the vector and
 * Undo passes the negated vector, both with the same geometric flag. Each runs only when the first
 * object's page is current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectScaleBottomLeftCommand : CommandBase, ICommand
    {
        Vector m_Vector;
        /// <summary>
        /// Passed unchanged to both directions, so the reverse call uses the same scaling mode as
        /// the forward one.
        /// </summary>
        bool m_IsGeometric;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectScaleBottomLeftCommand(IObject @object, Vector vector, bool isGeometric)
        {
            m_Objects.Add(@object);
            m_Vector = vector;
            m_IsGeometric = isGeometric;
        }

        public ObjectScaleBottomLeftCommand(List<IObject> objects, Vector vector, bool isGeometric)
        {
            m_Objects.AddRange(objects);
            m_Vector = vector;
            m_IsGeometric = isGeometric;

        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // Only the vector is negated: (4, 6) becomes (-4, -6), while m_IsGeometric stays as
            // given.
            m_Objects.ForEach(item => item.ScaleBottomLeft(new Vector(-m_Vector.X, -m_Vector.Y), m_IsGeometric));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.ScaleBottomLeft(m_Vector, m_IsGeometric));
            return true;
        }

    }
}
