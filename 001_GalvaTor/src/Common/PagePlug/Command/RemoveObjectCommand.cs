/*
 * Reverses removing objects from a page. Undo adds the stored objects back through
 * AddRangeInternal and Redo removes them again through RemoveRangeInternal. Each step returns
 * false and leaves the page alone when IsCurrentPage rejects the stored page.
 */
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Command
{
    internal class RemoveObjectCommand : CommandBase, ICommand
    {
        #region Private Solid Field

        private readonly StandardPageImp _page;
        /// <summary>
        /// The constructors copy the caller's objects into this list, so later edits to the passed
        /// list do not change what undo restores.
        /// </summary>
        private readonly List<IObject> _objects = new List<IObject>();

        #endregion

        #region RemoveObjectCommand

        public RemoveObjectCommand(StandardPageImp page, IObject @object)
        {
            _page = page;
            _objects.Add(@object);
        }

        public RemoveObjectCommand(StandardPageImp page, List<IObject> objects)
        {
            _page = page;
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

            _page.AddRangeInternal(_objects);

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(_page))
            {
                return false;
            }

            _page.RemoveRangeInternal(_objects);

            return true;
        }

        #endregion
    }
}
