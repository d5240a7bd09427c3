/*
 * A drag part for circles that adds nothing to DraggableBase.
 */
using GalvaTor.Common.IPlug.Bases;
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.Shape.Circle
{
    public class CircleDragable : DraggableBase
    {
        public CircleDragable()
        { }
    }
}
