/*
 * An undoable top-right scale of one or more objects. It stores the drag vector and mode; Redo
 * repeats ScaleTopRight on each object and Undo applies the negated vector. Both return false,
 * changing nothing, when CommandBase.IsCurrentPage rejects the first object's page.
 */
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectScaleTopRightCommand:CommandBase,ICommand
    {
        private Vector m_Vector;
        private bool m_IsGeometric;
        /// <summary>
        /// The objects are copied into the command's own list, so later changes to the caller's
        /// list do not affect it.
        /// </summary>
        private List<IObject> m_Objects = new List<IObject>();

        public ObjectScaleTopRightCommand(IObject @object, Vector vector, bool isGeometric)
        {
            m_Objects.Add(@object);
            m_Vector = vector;
            m_IsGeometric = isGeometric;
        }

        public ObjectScaleTopRightCommand(List<IObject> objects, Vector vector, bool isGeometric)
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
            m_Objects.ForEach(item =>
            {
                // Undo is the reverse drag. For a geometric scale with Width 100 and X 20, Redo
                // gives 120, and Undo's scale (120-20)/120 brings it back to 100.
                item.ScaleTopRight(new Vector(-m_Vector.X, -m_Vector.Y), m_IsGeometric);
            });
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }
            m_Objects.ForEach(item =>
            {
                item.ScaleTopRight(m_Vector, m_IsGeometric);
            });
            return true;
        }
    }
}
