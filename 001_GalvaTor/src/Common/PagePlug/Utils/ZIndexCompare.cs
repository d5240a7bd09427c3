/*
 * Orders page objects by ascending Editable.ZIndex, so sorting puts the lowest layer first;
 * List.Sort is unstable, so objects with equal ZIndex values may swap places.
 */
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Utils
{
    /// <summary>
    /// Z轴比较
    /// </summary>
    public class ZIndexCompare : IComparer<IObject>
    {
        public int Compare(IObject x, IObject y)
        {
            if (x.Editable.ZIndex > y.Editable.ZIndex)
                return 1;
            if (x.Editable.ZIndex < y.Editable.ZIndex)
                return -1;
            return 0;
        }
    }
}
