/*
 * Undoable move of one or more objects by a fixed vector. Redo moves each object by the vector and
 * Undo moves it by the negated vector. Each runs only when the first object's page is current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectMoveCommand :CommandBase, ICommand
    {
        Vector m_Vector;
        List<IObject> m_Objects = new List<IObject>();


        public ObjectMoveCommand(IObject @object, Vector vector)
        {
            m_Objects.Add(@object);
            m_Vector = vector;
        }

        public ObjectMoveCommand(List<IObject> objects, Vector vector)
        {
            m_Objects.AddRange(objects);
            m_Vector = vector;
        
        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // Negating both components reverses Redo: a vector of (10, -5) becomes (-10, 5).
            m_Objects.ForEach(item => item.Move(new Vector(-m_Vector.X, -m_Vector.Y)));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.Move(m_Vector));
            return true;
        }

    }
}
