/*
 * Records objects added to a page so the addition can be reversed. Undo takes them off through
 * RemoveRangeInternal and Redo puts them back through AddRangeInternal, always using the stored
 * list. Both steps first check the page with IsCurrentPage and return false, changing nothing,
 * when that check fails.
 */
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Command
{
    internal class AddObjectCommand : CommandBase, ICommand
    {
        #region Private Solid Field

        private readonly StandardPageImp _page;
        private readonly List<IObject> _objects = new List<IObject>();

        #endregion

        #region AddObjectCommand

        public AddObjectCommand(StandardPageImp pageImp, IObject @object)
        {
            _page = pageImp;
            _objects.Add(@object);
        }

        public AddObjectCommand(StandardPageImp pageImp, List<IObject> objects)
        {
            _page = pageImp;
            // AddRange copies the elements, so changing the caller's list after construction does
            // not change what undo and redo act on.
            _objects.AddRange(objects);
        }

        #endregion

        #region Function part

        public bool Undo()
        {
            if (!IsCurrentPage(_page))
            {
                return false;
            }

            _page.RemoveRangeInternal(_objects);

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(_page))
            {
                return false;
            }

            _page.AddRangeInternal(_objects);

            return true;
        }

        #endregion
    }
}
