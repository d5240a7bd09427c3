/*
 * Delegate type whose only argument is a StrokeVisual.
 */
using System.Windows.Ink;

namespace GalvaTor.Common.IPlug.Bases
{
    public delegate void DrawCompelete(StrokeVisual strokeVisual);
}
