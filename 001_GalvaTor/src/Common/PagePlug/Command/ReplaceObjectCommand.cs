/*
 * Swaps one set of page objects for another as a single undoable step. Undo removes the new
 * objects and adds the old ones back, and Redo does the reverse in the same remove-then-add order.
 * Both return false without touching the page when IsCurrentPage fails for the stored page.
 */
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Command
{
    internal class ReplaceObjectCommand : CommandBase, ICommand
    {
        #region Private Solid Field

        private readonly StandardPageImp _standardPageImp = null;
        private readonly List<IObject> _oldObjects = new List<IObject>();
        private readonly List<IObject> _newObjects = new List<IObject>();

        #endregion

        #region Constructor

        /// <summary>
        /// Both lists are copied element by element, so the caller can reuse or clear its own lists
        /// after building the command.
        /// </summary>
        public ReplaceObjectCommand(StandardPageImp pageImp, List<IObject> oldObjects, List<IObject> newObjects)
        {
            _standardPageImp = pageImp;
            _oldObjects.AddRange(oldObjects);
            _newObjects.AddRange(newObjects);
        }

        #endregion

        #region Function Part

        public bool Undo()
        {
            if (!IsCurrentPage(_standardPageImp))
            {
                return false;
            }

            _standardPageImp.RemoveRangeInternal(_newObjects);

            _standardPageImp.AddRangeInternal(_oldObjects);

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(_standardPageImp))
            {
                return false;
            }

            _standardPageImp.RemoveRangeInternal(_oldObjects);

            _standardPageImp.AddRangeInternal(_newObjects);

            return true;
        }

        #endregion
    }
}
