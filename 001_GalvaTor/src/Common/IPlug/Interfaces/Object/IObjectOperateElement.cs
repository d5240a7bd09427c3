/*
 * Because IObjectOperate is covariant, operations over any element subtype fit this list.
 */
using System.Collections.Generic;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    public interface IObjectOperateElement
    {
        List<IObjectOperate<IObjectOperateElement>> ObjectOperates { get; set; }
    }
}
