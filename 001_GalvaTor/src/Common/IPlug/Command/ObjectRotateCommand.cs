/*
 * Undoable rotation of one or more objects by an angle about a fixed center point. Redo rotates by
 * the angle and Undo rotates by its negation about the same point. Each runs only when the first
 * object's page is current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Command
{
    public class ObjectRotateCommand : CommandBase, ICommand
    {
        /// <summary>
        /// Starts as NaN, but both constructors overwrite it.
        /// </summary>
        double m_Angle = double.NaN;
        Point m_CenterPoint;
        List<IObject> m_Objects = new List<IObject>();



        public ObjectRotateCommand(IObject @object, double angle, Point centerPoint)
        {
            m_Objects.Add(@object);
            m_Angle = angle;
            m_CenterPoint = centerPoint;
        }

        public ObjectRotateCommand(List<IObject> objects, double angle, Point centerPoint)
        {
            m_Objects.AddRange(objects);
            m_Angle = angle;
            m_CenterPoint = centerPoint;

        }


        public bool Undo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            // The center is unchanged and only the sign flips, so an angle of 30 is undone by -30
            // about the same point.
            m_Objects.ForEach(item => item.Rotate(-m_Angle, m_CenterPoint));
            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(m_Objects.First().CurrentPage))
            {
                return false;
            }

            m_Objects.ForEach(item => item.Rotate(m_Angle, m_CenterPoint));
            return true;
        }
    }
}
